/*
 * Downloads a reference image over HTTP and decodes it. GetContentAsynchronously subscribes to the
 * URL creator and asks it for the camera's image URL. OnImageUrlCreated then starts an
 * asynchronous GET with the camera's credentials, guarded by a thread-pool timeout that aborts the
 * request. RespCallback and ReadCallBack read the body in 1024-byte chunks into a RequestState
 * buffer. Once the stream ends, the bytes are decoded into an Image, raised as content, and the
 * response is closed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using ErrorEventArgs = Ixdalin.Vms.Client.OpClient.RefImage.Shared.ErrorEventArgs;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>
    /// Image stream accessor via VCS
    /// </summary>
    internal class VcsDeviceImageStreamAccessor : ViewContentAccessor
    {
        /// <summary>
        /// Timeout in milliseconds for the HTTP request.
        /// </summary>
        private const int DefaultTimeout = 10000;

        private readonly int timeout;
        private readonly IImageUrlCreator urlCreator;
        private SynchronizationContext sc;
        private HttpWebRequest currentRequest;

        internal VcsDeviceImageStreamAccessor(IImageUrlCreator urlCreator)
            : this(urlCreator, DefaultTimeout)
        {
        }

        internal VcsDeviceImageStreamAccessor(IImageUrlCreator urlCreator, int timeout)
        {
            this.urlCreator = urlCreator;
            // Zero or negative timeouts fall back to the default, so a timeout of 0 becomes 10000
            // ms.
            this.timeout = timeout <= 0 ? DefaultTimeout : timeout;
        }

        protected override void GetContentAsynchronously(object context)
        {
            // A plain SynchronizationContext runs Send delegates synchronously on the calling
            // thread, so the close in ReadCallBack happens on the callback thread.
            sc = new SynchronizationContext();
            var camera = ArgumentGuard.VerifyNullAndType<ICamera>(context, "context");
            // Subscribing before the request starts means that a URL raised during the call is not
            // missed.
            urlCreator.ImageUrlCreated += OnImageUrlCreated;
            urlCreator.GetImageUrlAsynchronously(camera);
        }

        private void OnImageUrlCreated(object sender, ImageUrlArgs e)
        {
            // The handler removes itself, so each content request consumes exactly one URL event.
            urlCreator.ImageUrlCreated -= OnImageUrlCreated;
            ArgumentGuard.VerifyNullObject(e.Camera, "Camera");
            GetImageAsynchronously(e.Camera, e.ImageUrl);
        }

        private void GetImageAsynchronously(ICamera camera, string imageUrl)
        {
            try
            {
                // Any {0} or {1} in the URL is replaced by the network address and input number. A
                // malformed URL or format string throws into the catch and becomes a failure
                // event.
                var uri = new Uri(string.Format(imageUrl, camera.NetworkAddress, camera.InputNumber));
                currentRequest = (HttpWebRequest)WebRequest.Create(uri);
                currentRequest.Credentials = camera.Credentials;
                var requestState = new RequestState(currentRequest, ClientData);
                // The wait fires once, either when the response completes or after the timeout.
                // Only the timeout case aborts the request, which makes EndGetResponse throw in
                // RespCallback and report a failure.
                ThreadPool.RegisterWaitForSingleObject(currentRequest.BeginGetResponse(RespCallback, requestState).AsyncWaitHandle, TimeoutCallback, requestState, timeout, true);
            }
            catch (Exception ex)
            {
                InvokeContentAccessFailed(new ErrorEventArgs(ClientData, 
                    Resources.AccessReferenceImageFailedHttpMessage, ex.Message));
            }
        }
  
        //Abort the request if the timer fires
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                var request = state as RequestState;
                if (request != null)
                {
                    request.request.Abort();
                }
            }
        }

        private void RespCallback(IAsyncResult ar)
        {
            var rs = (RequestState)(ar.AsyncState);
            try
            {
                HttpWebRequest req = rs.request;
                rs.response = (HttpWebResponse)req.EndGetResponse(ar);
                Stream responseStream = rs.response.GetResponseStream();
                // The stream is kept in the state object because ReadCallBack needs it to continue
                // and end each read.
                rs.streamResponse = responseStream;

                responseStream.BeginRead(
                    rs.bufferRead, 
                    0, 
                    RequestState.BufferSize,
                    ReadCallBack, 
                    rs);
            }
            catch (Exception ex)
            {
                InvokeContentAccessFailed(new ErrorEventArgs(rs.clientData,
                    Resources.AccessReferenceImageFailedHttpMessage, ex.Message));
                if (rs.response != null)
                {
                    rs.response.Close();
                }
            }
        }

        private void ReadCallBack(IAsyncResult ar)
        {
            Stream responseStream;
            var myState = (RequestState)(ar.AsyncState);
            try
            {
                responseStream = myState.streamResponse;
                int read = responseStream.EndRead(ar);

                // A positive count appends the chunk and starts the next read; a count of zero
                // marks the end of the body.
                if (read > 0)
                {
                    myState.responseData.Write(myState.bufferRead, 0, read);

                    responseStream.BeginRead(
                        myState.bufferRead, 
                        0, 
                        RequestState.BufferSize,
                        ReadCallBack,
                        myState);
                }
                else
                {
                    // ContentLength is -1 when the server sends none, so any body passes. A body
                    // shorter than the declared length raises no success event.
                    if (myState.responseData.Length >= myState.response.ContentLength)
                    {
                        var responseBuffer = myState.responseData;
                        InvokeContentAccessSucceeded(new ContentAccessEventArgs(GetImageFromStream(responseBuffer), 
                            myState.clientData));
                    }

                    sc.Send(
                        delegate
                            {
                                responseStream.Close();
                                myState.response.Close();
                                ((IDisposable)myState.response).Dispose();
                            }, null);
                }
            }
            catch (Exception ex)
            {
                myState.response.Close();
                InvokeContentAccessFailed(new ErrorEventArgs(myState.clientData,
                    Resources.AccessReferenceImageFailedMessage, ex.Message));
            }
        }

        /// <summary>
        /// Tries to get an image from a stream
        /// </summary>
        /// <param name="ms">Memory stream</param>
        private static Image GetImageFromStream(MemoryStream ms)
        {
            try
            {
                if (ms != null)
                {
                    ms.Position = 0;
                    // Image.FromStream needs its stream for the image's lifetime, so a clone is
                    // returned, which allows the memory stream to be closed.
                    var img = Image.FromStream(ms).Clone() as Image;
                    ms.Close();
                    ms.Dispose();
                    return img;
                }
            }
            catch (ArgumentException)
            {
            }
            // Bytes that are not a valid image raise ArgumentException and lead here; ReadCallBack
            // still passes this null on as the content.
            return null;
        }

        /// <summary>
        /// State object for reading client data asynchronously
        /// </summary>
        private class RequestState
        {
            internal const int BufferSize = 1024;

            internal readonly object clientData;
            internal HttpWebRequest request;
            internal HttpWebResponse response;
            internal Stream streamResponse;

            internal readonly Byte[] bufferRead = new Byte[BufferSize];
            /// <summary>
            /// Collects the whole body across chunk reads.
            /// </summary>
            internal readonly MemoryStream responseData = new MemoryStream();

            internal RequestState(HttpWebRequest request, object clientData)
            {
                this.request = request;
                this.clientData = clientData;
            }
        }
    }
}
