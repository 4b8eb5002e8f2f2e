/*
 * Sends a byte-array payload to a camera input over RCP and reports the outcome through the
 * IDeviceDataSetter success and failure events. SetDataAsynchronously hands the connection string,
 * input number, data and client data to the inherited SendRequestOutput. FillOutputStream writes
 * the bytes into the request. RequestFinished turns the reply header and payload into exactly one
 * of the two events and carries the caller's client data back in its args.
 */
using System;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
    internal class ConfigurationDataSetter
        : RcpClientRequestImp, IDeviceDataSetter
    {
        #region Declarations

        /// <summary>
        /// This is the single opcode handed to the base constructor for this setter's requests.
        /// </summary>
        private const OpCode OpCodeGetConfig = (OpCode)0x08020C31;

        #endregion

        #region Events

        /// <summary>
        /// These are the backing delegates for the explicit interface events below, and they are
        /// raised only from RequestFinished.
        /// </summary>
        private event EventHandler<AsyncOpEventArgs> ConfigAccessSucceeded = null;
        private event EventHandler<ErrorEventArgs> ConfigAccessFailed = null;

        #endregion

        #region Construction and Finalization

        public ConfigurationDataSetter()
            : base(OpCodeGetConfig)
        {
        }

        #endregion

        #region IDeviceDataSetter Members

        void IDeviceDataSetter.SetDataAsynchronously(
            CameraConnectingData connectingData,
            object data,
            object clientData)
        {
            SendRequestOutput(connectingData.Data.ConnectionString,
                              connectingData.InputNumber,
                              data,
                              clientData);
        }

        /// <summary>
        /// The explicit interface events forward subscriptions to the private fields, so callers
        /// reach them only through an IDeviceDataSetter reference.
        /// </summary>
        event EventHandler<AsyncOpEventArgs> IDeviceDataSetter.SetDataSucceeded
        {
            add { ConfigAccessSucceeded += value; }
            remove { ConfigAccessSucceeded -= value; }
        }

        event EventHandler<ErrorEventArgs> IDeviceDataSetter.SetDataFailed
        {
            add { ConfigAccessFailed += value; }
            remove { ConfigAccessFailed -= value; }
        }

        #endregion

        #region RcpClientRequestImp Members

        protected internal override void RequestFinished(
            Object clientData,
            RcpHeader hdr,
            RcpInputStream payload)
        {
            if (hdr.status == 0)
            {
                // A null payload counts as zero bytes, so status 0 with no payload is handled like
                // an empty buffer and reported as a failure.
                var length = (payload == null ? 0 : payload.available());

                if (length > 0)
                {
                    EventRaiser.TryRaiseEvent(ConfigAccessSucceeded,
                                              this,
                                              new AsyncOpEventArgs(clientData));
                }
                else
                {
                    EventRaiser.TryRaiseEvent(ConfigAccessFailed,
                                              this,
                                              new ErrorEventArgs(clientData, "Device configuration access detected the payload buffer is empty."));
                }
            }
            else
            {
                // A non-zero RCP status is passed along in the error args so listeners can see the
                // device's code.
                EventRaiser.TryRaiseEvent(ConfigAccessFailed,
                                          this,
                                          new ErrorEventArgs(clientData,
                                                             "Device configuration access failed (rcp).",
                                                             hdr.status));
            }
        }

        protected override void FillOutputStream(
            RcpOutputStream outputStream,
            Object data)
        {
            // The data must be a non-null byte array, and the whole array is written from offset
            // 0.
            ArgumentGuard.VerifyNullAndType(data, "data", typeof(Byte[]));

            var buffer = (Byte[])data;
            outputStream.write(buffer, 0, buffer.Length);
        }

        #endregion
    }
}
