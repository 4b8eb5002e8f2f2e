using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using Ixdalin.Vms.Shared.WebServices.Contracts.SnmpService;
using Xunit;

namespace Ixdalin.Tests.SnmpServer
{
    public class SnmpTrapSenderTests
    {
        [Fact]
        public void AClientsTrapGoesToTheReceiverItNamedAsSnmpV2Trap()
        {
            Type serviceType = Type.GetType("Ixdalin.Vms.Backend.SnmpServer.WebServices.SnmpTrapSenderService, Ixdalin.Vms.Backend.SnmpServer", true);
            var address = "net.tcp://127.0.0.1:5497/SnmpTrapSenderService";
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 162)))
            {
                var host = new ServiceHost(serviceType);
                host.AddServiceEndpoint(typeof(ITrapSenderService), new NetTcpBinding(SecurityMode.None), address);
                host.Open();
                try
                {
                    var factory = new ChannelFactory<ITrapSenderService>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                    ITrapSenderService client = factory.CreateChannel();
                    client.Init("127.0.0.1");
                    client.SendTrapV2(7, new List<VblItemDto>
                    {
                        new VblOidItemDto("1.3.6.1.6.3.1.1.4.1.0", "1.3.6.1.4.1.12345.0.1"),
                        new VblOctetItemDto("1.3.6.1.4.1.12345.1.1", "door open"),
                    });
                    // Receive blocks, and after 5000 ms without a datagram it throws a
                    // SocketException, so the test fails instead of hanging.
                    receiver.Client.ReceiveTimeout = 5000;
                    IPEndPoint from = null;
                    byte[] datagram = receiver.Receive(ref from);
                    ((IClientChannel)client).Close();

                    string text = Encoding.ASCII.GetString(datagram);
                    // The datagram must start with 0x30, the BER SEQUENCE tag of the whole
                    // message.
                    Assert.Equal(0x30, datagram[0]);
                    // In BER, 02 01 01 is an INTEGER of value 1, the SNMPv2c version, and 04 06
                    // starts a six-byte OCTET STRING, which matches the six letters of "public"
                    // checked next.
                    Assert.Contains(Windows(datagram, 5), w => w.SequenceEqual(new byte[] { 0x02, 0x01, 0x01, 0x04, 0x06 }));
                    Assert.Contains("public", text);
                    // 0xA7 is the SNMPv2-Trap PDU tag, and this assertion only checks that the
                    // byte occurs somewhere in the datagram.
                    Assert.Contains((byte)0xA7, datagram);
                    Assert.Contains("door open", text);
                }
                finally
                {
                    host.Close();
                }
            }
        }

        private static IEnumerable<byte[]> Windows(byte[] data, int length)
        {
            // Yields every contiguous slice of the given length. For 10 bytes and length 5, the
            // start positions 0 to 5 give six windows, and data shorter than the length gives
            // none.
            for (int i = 0; i + length <= data.Length; i++)
            {
                var window = new byte[length];
                Array.Copy(data, i, window, 0, length);
                yield return window;
            }
        }
    }
}
