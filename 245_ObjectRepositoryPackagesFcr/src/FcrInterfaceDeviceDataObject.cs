using System;
using System.Reflection;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Fcr
{

	[DataClass(typeof(FcrPackage))]
	public class FcrInterfaceDeviceDataObject:DeviceDataObject	{

		/// <summary>
		/// Matches the four FcrDevice properties and the 0 to 3 range of GetFcrDevice and
		/// SetFcrDevice.
		/// </summary>
		public const Int32 FcrDeviceAmount = 4;

		#region ComPort
		/// <summary>
		///Maps to the <see cref="ComPort"/>
		///</summary>
		[DataMember()]
		public Int32 ComPort {						
			   get {return (Int32)this[MethodInfo.GetCurrentMethod()];}
			   set {this[MethodInfo.GetCurrentMethod()] = value;}				
		}
		#endregion

		#region LockedOutBankRoutingCodes
		/// <summary>
		///Maps to the <see cref="ValueCollection{String}"/> <see cref="LockedOutBankRoutingCodes"/>
		///</summary>
		[DataMember(typeof(String))]
		public ValueCollection<String> LockedOutBankRoutingCodes {						
			   // A new wrapper is built on each read, so changes go through the wrapper to the
			   // stored value rather than replacing the property.
			   get {return new ValueCollection<String>(this[MethodInfo.GetCurrentMethod()], this);}
		}
		#endregion

		#region IgnoreCountryCodeOnECCards
		/// <summary>
		///Maps to the <see cref="IgnoreCountryCodeOnECCards"/>
		///</summary>
		[DataMember()]
		public Boolean IgnoreCountryCodeOnECCards {						
			   get {return (Boolean)this[MethodInfo.GetCurrentMethod()];}
			   set {this[MethodInfo.GetCurrentMethod()] = value;}				
		}
		#endregion

		#region FcrDevice0
		/// <summary>
		///Maps to the <see cref="FcrDevice0"/>
		///</summary>
		[Child()]
		[DataMember(Binding.Aggregate)]
        public FcrDeviceDataObject FcrDevice0 {						
			   // Child with code-only binding; slots can be null until a device is assigned.
			   get {return (FcrDeviceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
			   set {this[MethodInfo.GetCurrentMethod()] = value;}					
		}
		#endregion

		#region FcrDevice1
		/// <summary>
		///Maps to the <see cref="FcrDevice1"/>
		///</summary>
		[Child()]
		[DataMember(Binding.Aggregate)]
        public FcrDeviceDataObject FcrDevice1 {						
			   get {return (FcrDeviceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
			   set {this[MethodInfo.GetCurrentMethod()] = value;}					
		}
		#endregion

		#region FcrDevice2
		/// <summary>
		///Maps to the <see cref="FcrDevice2"/>
		///</summary>
		[Child()]
		[DataMember(Binding.Aggregate)]
        public FcrDeviceDataObject FcrDevice2 {						
			   get {return (FcrDeviceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
			   set {this[MethodInfo.GetCurrentMethod()] = value;}					
		}
		#endregion

		#region FcrDevice3
		/// <summary>
		///Maps to the <see cref="FcrDevice3"/>
		///</summary>
		[Child()]
		[DataMember(Binding.Aggregate)]
        public FcrDeviceDataObject FcrDevice3 {						
			   get {return (FcrDeviceDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
			   set {this[MethodInfo.GetCurrentMethod()] = value;}					
		}
		#endregion

        /// <summary>
        /// Gets the card reader device at the provided index.
        /// If the index is out of range an ArgumentOutOfRangeException is thrown.
        /// </summary>
        /// <param name="index">The index to get. Must be within 0 to 3.</param>
        public FcrDeviceDataObject GetFcrDevice(Int32 index)
        {
            // Index maps directly to the fixed properties; adding a slot needs a new property, a
            // new case here and in SetFcrDevice, and a new FcrDeviceAmount.
            switch (index)
            {
                case 0: return this.FcrDevice0;
                case 1: return this.FcrDevice1;
                case 2: return this.FcrDevice2;
                case 3: return this.FcrDevice3;
                // Negative or values above 3 throw rather than returning null.
                default: throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Passing null clears the slot; out-of-range indexes throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetFcrDevice(Int32 index, FcrDeviceDataObject fcrDevice)
        {
            switch (index)
            {
                case 0: this.FcrDevice0 = fcrDevice; break;
                case 1: this.FcrDevice1 = fcrDevice; break;
                case 2: this.FcrDevice2 = fcrDevice; break;
                case 3: this.FcrDevice3 = fcrDevice; break;
                default: throw new ArgumentOutOfRangeException("index");
            }
        }

	}
}
