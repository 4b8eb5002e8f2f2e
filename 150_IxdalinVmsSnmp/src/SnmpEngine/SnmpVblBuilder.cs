/*
 * Collects OID/value pairs as native WinSNMP structures and turns them into one variable binding
 * list handle for a session. Each Append overload fills an SMIVALUE for its syntax and hands it to
 * the private Append, which converts the name and stores the pair. CreateVblHandle builds the list
 * from the stored pairs in insertion order. Dispose or the finalizer then frees the handle, the
 * OID descriptors and the unmanaged string copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixdalin.Vms.Snmp.wsnmp32DLL;
using log4net;
using SMIVALUE = Ixdalin.Vms.Snmp.wsnmp32DLL.SMIVALUE;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
	public sealed class SnmpVblBuilder : IDisposable
	{
		private readonly List<KeyValuePair<SMIOID, SMIVALUE>> entries = new List<KeyValuePair<SMIOID, SMIVALUE>>();
		private static readonly ILog Logger = LogManager.GetLogger(typeof(SnmpVblBuilder));
		private nint vblHandle = IntPtr.Zero;
		private bool disposed;

		/// <summary>
		/// If converting the name throws, the error is logged and the pair is dropped, so the chain
		/// of calls continues without it.
		/// </summary>
		private SnmpVblBuilder Append(string name, SMIVALUE value)
		{
			try
			{
				var smioid = SnmpEngine.StringToOid(name);
				this.entries.Add(new KeyValuePair<SMIOID, SMIVALUE>(smioid, value));
			}
			catch (Exception ex)
			{
				if (Logger.IsErrorEnabled)
				{
					Logger.ErrorFormat("Error while adding entry to the variable bindings list: {0}.", ex);
				}
			}

			return this;
		}

		public SnmpVblBuilder Append(string name, int value)
		{
			var smivalue = new SMIVALUE
			{
				type = SNMPAPI_SYNTAX.SNMP_SYNTAX_INT,
				val = {sNumber = value}
			};
			return this.Append(name, smivalue);
		}

		/// <summary>
		/// Stored as hundredths of a second, e.g. 1.5 s gives 1500 / 10 = 150 ticks.
		/// </summary>
		public SnmpVblBuilder Append(string name, TimeSpan value)
		{
			var vl = new SMIVALUE
			{
				type = SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS,
				val = {uNumber = (uint) (value.TotalMilliseconds/10)}
			};
			return this.Append(name, vl);
		}

		public SnmpVblBuilder Append(string name, string value, SNMPAPI_SYNTAX type)
		{
			var smivalue = new SMIVALUE {type = type};
			switch (type)
			{
				case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID:
					smivalue.val.oid = SnmpEngine.StringToOid(value);
					break;

				case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
					// The ANSI copy lives in unmanaged memory until FreeUnmanagedResources
					// releases it with FreeHGlobal.
					smivalue.val.str = new SMIOCTETS {size = (uint) value.Length, octets = Marshal.StringToHGlobalAnsi(value)};
					break;

				default:
					// Only OID and octet syntaxes are built from strings; any other syntax throws
					// before anything is stored.
					throw new ArgumentOutOfRangeException("type");
			}

			return this.Append(name, smivalue);
		}

		public nint CreateVblHandle(nint sessionHandle)
		{
			// A handle from an earlier call is freed first, so each call builds a fresh list.
			if (this.vblHandle != IntPtr.Zero)
			{
				SnmpAPI.SnmpFreeVbl(this.vblHandle);
			}

			// With no entries, the list is created from one default OID and value.
			if (this.entries.Count == 0)
			{
				SMIOID nullOid = new SMIOID();
				SMIVALUE nullVl = new SMIVALUE();
				this.vblHandle = SnmpAPI.SnmpCreateVbl(sessionHandle, ref nullOid, ref nullVl);
				return this.vblHandle;
			}

			var firstOid = this.entries[0].Key;
			var firstVl = this.entries[0].Value;
			this.vblHandle = SnmpAPI.SnmpCreateVbl(sessionHandle, ref firstOid, ref firstVl);

			foreach (var pair in this.entries.Skip(1))
			{
				var oid = pair.Key;
				var vl = pair.Value;
				// Index 0 makes WinSNMP append the binding, which keeps the entries in their
				// insertion order.
				SnmpAPI.SnmpSetVb(this.vblHandle, 0, ref oid, ref vl);
			}

			return this.vblHandle;
		}

		public void Dispose()
		{
			FreeUnmanagedResources();
			GC.SuppressFinalize(this);
		}

		private void FreeUnmanagedResources()
		{
			try
			{
				if (this.disposed)
					return;

				if (this.vblHandle != IntPtr.Zero)
				{
					SnmpAPI.SnmpFreeVbl(this.vblHandle);
					this.vblHandle = IntPtr.Zero;
				}

				foreach (var pair in this.entries)
				{
					var oid = pair.Key;
					SnmpAPI.SnmpFreeDescriptor((int) SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref oid);
					var vl = pair.Value;
					switch (vl.type)
					{
						case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
							Marshal.FreeHGlobal(vl.val.str.octets);
							vl.val.str.octets = IntPtr.Zero;
							break;

						case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID:
							SnmpAPI.SnmpFreeDescriptor((int) SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, ref vl.val.oid);
							break;
					}
				}

				this.entries.Clear();
			}
			finally
			{
				// Set in finally, so cleanup runs at most once, even if a free call throws.
				this.disposed = true;
			}

		}

		~SnmpVblBuilder()
		{
			FreeUnmanagedResources();
		}
	}
}
