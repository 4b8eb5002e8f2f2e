/*
 * Represents one LUN found behind a VRM and reads its block layout over RCP. The constructor
 * stores only addressing data. GetSpanCountAndSizeAsync must run before State, SpanCount,
 * SpanSize, Error and IsLargeLun mean anything. It sends a block-device-info request, waits for
 * GetLunBlocks to complete a task, and maps the reply status onto State.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	public class DiscoveredLun
	{
		public string VrmConnectionString { get; private set; }
		public string NetworkAddress { get; private set; }
		public int Id { get; private set; }
		public int TargetId { get; private set; }
		public int Capacity { get; private set; }
		public uint SpanCount { get; private set; }
		public uint SpanSize { get; private set; }
		public LunStateEnum State { get; private set; }
		public int Error { get; private set; }

		/// <summary>
		/// False for any LUN that is not in the Formatted state, whatever its span values are.
		/// </summary>
		public bool IsLargeLun { get { return State == LunStateEnum.Formatted && DetectLargeLun(SpanCount, SpanSize); } }
		
		public DiscoveredLun( string vrmConnectionString, string networkAddress, int targetId, int id, int capacity )
		{
			VrmConnectionString = vrmConnectionString;
			Capacity = capacity;
			Id = id;
			TargetId = targetId;
			NetworkAddress = networkAddress;
		}

		public static bool DetectLargeLun(uint spanCount, uint spanSize)
		{
			// if span count greater than 2000 definitely we have large lun.
			if (spanCount > 2000) return true;

			// Example: 1000 spans of size 2048 give 2048000, which is not greater, so the result
			// is false; with a span size of 2049 the result is true.
			return spanCount * spanSize > 2048000;
		}

		public async Task GetSpanCountAndSizeAsync()
		{
			var src = new TaskCompletionSource<Tuple<int, uint, uint>>();

			var data = new RcpOutputStream();
			var ip = BitConverter.ToUInt32(IPAddress.Parse(NetworkAddress).GetAddressBytes().Reverse().ToArray(), 0);
			data.writeULong(ip); // initiator IP
			data.writeOctet((byte)TargetId);
			data.writeOctet((byte)Id);
			data.writeUShort((ushort)30000);// session id
			data.writeULong(1000u);         // io size
			data.writeULong(0); // hammer lun connect flag

			var rcpConnection = new RcpClient(VrmConnectionString);
			rcpConnection.sendRequest(3000, RcpOpCodes.OPC_BLOCK_DEVICE_INFO, data, GetLunBlocks, new object[] {rcpConnection, src} );
			// Resumes only when GetLunBlocks calls SetResult on the source passed in the state
			// array.
			var response = await src.Task;

			var status = response.Item1;
			switch (status)
			{
				case 0:
					// A successful reply with zero spans or a zero span size means no layout
					// exists, so SpanCount and SpanSize keep their previous values.
					if (response.Item2 == 0 || response.Item3 == 0)
					{
						State = LunStateEnum.Unformatted;

						// Do not go to general failed case, this is expected situation
						break;
					}
					State = LunStateEnum.Formatted;
					SpanCount = response.Item2;
					SpanSize = response.Item3;
					break;
				case 61442:
				case 61446:
				case 61447:
					// Supposed to go this way after 'raw disk' or '660 disk'.
					State = LunStateEnum.Unformatted;
					break;
				default:
					State = LunStateEnum.Failed;
					// Any other status is kept in Error so the caller can inspect it.
					Error = response.Item1;
					break;
			}
		}

		private void GetLunBlocks(object input, RcpHeader hdr, RcpInputStream payload)
		{
			var responseStatus = hdr.status;
			ushort responseSpanCount = 0;
			uint responseSpanSize = 0;
			if (responseStatus == 0)
			{
				// Only a zero status carries a body. The first three fields are read just to skip
				// them; on any other status, span count and size stay zero.
				payload.readULong();
				payload.readOctet();
				payload.readOctet();
				responseSpanCount = payload.readUShort();
				responseSpanSize = payload.readULong();
			}

			if (input is object[] objs && objs.Length >= 2)
			{
				((TaskCompletionSource<Tuple<int, uint, uint>>)objs[1]).SetResult(new Tuple<int, uint, uint>(responseStatus, responseSpanCount, responseSpanSize));
			}
		}

		public override string ToString()
		{
			return $"{NetworkAddress}, {TargetId}, {Id}, {Capacity}, {SpanCount}, {SpanSize}, {State}, {Error}, {VrmConnectionString}";
		}
	}
}
