/*
 * Builds the URL of a camera's reference image file. GetImageUrlAsynchronously sends an RCP+
 * request with the fixed opcode to the camera's connection and passes the camera along as client
 * data. RequestFinished gets the camera back, builds the root from protocol and network address,
 * and picks the file name according to the reply status. It then raises ImageUrlCreated with the
 * camera and the full URL.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>
    /// Url creator for the reference imges
    /// </summary>
    internal class ReferenceImageUrlCreator : RcpClientRequestImp, IImageUrlCreator
    {
        private const OpCode GetReferenceImageFileName = (OpCode) 0x08061030;
        /// <summary>
        /// The input number fills the placeholder after a literal zero: input 3 gives VCAREF03.TIF,
        /// and input 12 gives VCAREF012.TIF.
        /// </summary>
        private const string ReferenceImageFileNameTemplate = "VCAREF0{0}.TIF";
        /// <summary>
        /// The placeholders are the protocol and the camera's network address; the file name is
        /// appended to this root.
        /// </summary>
        private const string RerefrenceImageStreamUrlRoot = "{0}://{1}/ext/vol_2/";
        private const string DefaultProtocol = "http";

        private event EventHandler<ImageUrlArgs> ImageUrlCreated;

        public ReferenceImageUrlCreator()
            : base(GetReferenceImageFileName)
        {
        }

        #region IImageUrlCreator Members

        event EventHandler<ImageUrlArgs> IImageUrlCreator.ImageUrlCreated
        {
            add { ImageUrlCreated += value; }
            remove { ImageUrlCreated -= value; }
        }

        void IImageUrlCreator.GetImageUrlAsynchronously(ICamera camera)
        {
            CameraConnectingData connectingData = CameraConnectingData.DoMake(camera);
            // The camera travels as client data so that RequestFinished can build the URL for the
            // same camera.
            SendRequest(connectingData.Data.ConnectionString, connectingData.InputNumber, camera);
        }

        #endregion

        protected internal override void RequestFinished(object clientData, RcpHeader hdr, RcpInputStream payload)
        {
            var camera = ArgumentGuard.VerifyNullAndType<ICamera>(clientData, "clientData");

            string imageUrl = GetRoot(camera);
            string imageFileName = GetFileNameDefault();
            // Status 0 takes the file name from the reply payload, and status 144 builds it from
            // the camera's input number. Any other status leaves the name empty, so the URL is
            // only the root.
            switch (hdr.status)
            {
                case 0:
                    imageFileName = GetFileName4X(payload);
                    break;

                case 144:
                    imageFileName = GetFileName2X(camera.InputNumber);
                    break;
            }
            imageUrl += imageFileName;
            EventRaiser.RaiseEvent(ImageUrlCreated, this, new ImageUrlArgs(camera, imageUrl));
        }

        /// <summary>
        /// Fills in the reference image url template
        /// </summary>
        /// <param name="camera">Camera</param>
        private static string GetRoot(ICamera camera)
        {
            string protocol = DefaultProtocol;
            // A camera type protocol of "rcpp" is replaced by http; any other value is used as the
            // URL scheme directly.
            if (!camera.Type.Protocol.Equals("rcpp"))
            {
                protocol = camera.Type.Protocol;
            }
            return string.Format(RerefrenceImageStreamUrlRoot, protocol, camera.NetworkAddress);
        }

        /// <summary>
        /// Gets the file name in way for 2x iSCSI 
        /// </summary>
        /// <param name="inputNumber">ICamera input number</param>
        /// <returns>File name string</returns>
        private static string GetFileName2X(int inputNumber)
        {
            return string.Format(ReferenceImageFileNameTemplate, inputNumber);
        }

        /// <summary>
        /// Gets the file name for 4xiSCSI
        /// </summary>
        /// <param name="payload">RcpInputStream payload</param>
        /// <returns>File name string</returns>
        private static string GetFileName4X(RcpInputStream payload)
        {
            string fileName = GetFileNameDefault();
            // If reading the name from the payload throws, the empty default name is kept.
            try
            {
                fileName = payload.readString();
            }
            catch (Exception)
            {
            }
            return fileName;
        }

        /// <summary>
        /// Gets the empty file name used as default by request failure
        /// </summary>
        /// <returns>Empty file name string</returns>
        private static string GetFileNameDefault()
        {
            return string.Empty;
        }
    }
}
