/*
 * Describes one RMON threshold setting: an OID, rising and falling thresholds, whether crossing
 * the rising threshold is the error, and a sample interval. Both constructors fill every field,
 * from Defaults or from arguments. One can also keep a composite copy of the starting values in
 * OriginalDefaults. SampleMode is not stored but derived from DeltaTime, where 0 means absolute
 * sampling.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;
namespace ObjectRepository.Packages.SnmpTrap
{
	[DataClassAttribute(typeof(RMonSettingsPackage))]
	public class RMonSettingDataObject: CoreDataObject
	{
		public class Defaults
		{
			public const uint DeltaTime = 3;
			public const uint RisingTreshold = 0;
			public const uint FallingTreshold = 0;
			public const Boolean ErrorOnRising = true;
		}
			
		public enum SampleModes
		{
			Absolute,
			Delta
		}

		public RMonSettingDataObject()
		{
			AliasDisplayName = "";
			OID = "";
			RisingTreshold = Defaults.RisingTreshold;
			FallingTreshold = Defaults.FallingTreshold;
			DeltaTime = Defaults.DeltaTime;
			ErrorOnRising = Defaults.ErrorOnRising;
		}

		public RMonSettingDataObject ( String Name, String OID, UInt32 RisingTreshold, UInt32 FallingTreshold, UInt32 DeltaTime, bool ErrorOnRising, bool RememberDefaults )
		{
			AliasDisplayName = Name;
			this.OID = OID;
			this.RisingTreshold = RisingTreshold;
			this.FallingTreshold = FallingTreshold;
			this.DeltaTime = DeltaTime;
			this.ErrorOnRising = ErrorOnRising;

			// If remember defaults is true, remember the default from that moment onwards.
			if ( RememberDefaults )
			{
				// Passes false to the nested copy so it creates no OriginalDefaults of its own,
				// which stops the recursion after one level. The copy keeps the construction
				// values even if this object's fields change later.
				OriginalDefaults = new RMonSettingDataObject( Name, OID, RisingTreshold, FallingTreshold, DeltaTime, ErrorOnRising, false );
			}
		}

		public RMonSettingDataObject Myself
		{
			get{return this;}
		}

		[DataMember( typeof(RMonSettingDataObject), Binding.Composite )]
		public RMonSettingDataObject OriginalDefaults
		{
			get
			{ 
				return (RMonSettingDataObject)( DataObject )this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}

		/// <summary>
		/// Not marked DataMember, so the name goes to the inherited _DisplayName field rather than
		/// the indexer-backed store.
		/// </summary>
		public String AliasDisplayName
		{
			get{ return _DisplayName; }
			set{ _DisplayName = value; }
		}

		[DataMember]
		public String OID
		{
			get
			{ 
				return (String)this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}

		[DataMember]
		public UInt32 RisingTreshold
		{
			get
			{ 
				return (UInt32)this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}

		[DataMember]
		public UInt32 FallingTreshold
		{
			get
			{ 
				return (UInt32)this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}


		[DataMember]
		public Boolean ErrorOnRising
		{
			get
			{ 
				return (Boolean)this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}

		[DataMember]
		public UInt32 DeltaTime
		{
			get
			{ 
				return (UInt32)this[ MethodBase.GetCurrentMethod() ]; 
			}
			set
			{ 
				this[ MethodBase.GetCurrentMethod() ] = value; 
			}
		}

		public SampleModes SampleMode
		{
			get
			{
				// A DeltaTime of 0 reads as Absolute and any other value as Delta; for example,
				// the default of 3 reads as Delta.
				return DeltaTime == 0 ? SampleModes.Absolute : SampleModes.Delta;
			}

			set
			{
				switch( value )
				{
					case RMonSettingDataObject.SampleModes.Absolute:
						DeltaTime = 0;
						break;
					case RMonSettingDataObject.SampleModes.Delta:
						// Switching to Delta keeps an existing nonzero interval. It only restores
						// Defaults.DeltaTime (3) when coming from Absolute, where the interval was
						// 0.
						if( DeltaTime == 0 )
						{
							DeltaTime = RMonSettingDataObject.Defaults.DeltaTime;
						}
						break;
				}
			}
		}
	}
}
