/*
 * Reads a camera's configuration as raw bytes. GetContentAsynchronously builds connection data
 * from the camera context and hands it to the nested ConfigRequestImp, which sends one RCP+
 * get-configuration request. When the reply arrives, RequestFinished reports success or failure
 * through the owning accessor's invoke methods.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    /// <summary>
    /// Configuration accessor for the reference image
    /// </summary>
    internal class VcaConfigContentAccessor : ViewContentAccessor
    {
        private ConfigRequestImp imp;

        public VcaConfigContentAccessor()
        {
            imp = new ConfigRequestImp(this);
        }
        
        protected override void GetContentAsynchronously(object context)
        {
            // The context must be an ICamera; any other object makes the cast throw before a
            // request is sent.
            imp.Request(CameraConnectingData.DoMake((ICamera)context), ClientData);
        }

        /// <summary>
        /// Called to request the configuration data via the RPC+ protocol
        /// </summary>
        private class ConfigRequestImp : RcpClientRequestImp
        {
            /// <summary>
            /// Owning accessor whose events report the reply; it is set once at construction.
            /// </summary>
            private readonly ViewContentAccessor owner;
            private const OpCode OpCodeGetConfig = (OpCode) 0x08020C30;
            
            ///Constructor
            internal ConfigRequestImp(ViewContentAccessor owner)
                : base(OpCodeGetConfig)
            {
                this.owner = owner;
            }

            /// Called to initiate the Rcp+ connection and send the GetConfig OpCode to extract configuration payload
            internal void Request(CameraConnectingData data, object clientData)
            {
                // The client data is handed through the request and comes back as the first
                // argument of RequestFinished.
                SendRequest(data.Data.ConnectionString, data.InputNumber, clientData);
            }
            
            /// Called when the answer to the get configuration RcpOp request has arrived
            protected internal override void RequestFinished(object clientData, RcpHeader hdr, RcpInputStream payload)
            {
                // A non-zero header status is reported as a failure that carries that status.
                if(hdr.status == 0)
                {
                    // All bytes still available in the payload are copied into one array, which
                    // becomes the content. An empty payload counts as a failure.
                    int payloadSize = payload.available();
                    
                    if(payloadSize > 0)
                    {
                        byte[] bytes = new byte[payloadSize];
                        payload.read(bytes, 0, payloadSize);

                        owner.InvokeContentAccessSucceeded(new ContentAccessEventArgs(bytes, clientData));
                    }
                    else
                    {
                        owner.InvokeContentAccessFailed(new ErrorEventArgs(clientData,
                           Resources.DeviceConfigurationPayloadAccessFailed));
                    }
    
                }
                else
                {
                    owner.InvokeContentAccessFailed(new ErrorEventArgs(clientData,
                       Resources.DeviceConfigurationRcppAccessFailed, hdr.status));
                }
            }
        }
    }
}
