/*
 * Holds the system-wide settings record of the settings package. Each DataMember property passes
 * its own accessor's MethodBase as the key to the inherited DataObject indexer and casts the
 * returned object back to its declared type. Enum-typed settings are stored as int and converted
 * on every access, and ScanMode is a plain wrapper over the stored scanMode integer. Members
 * flagged IsObsolete are internal but still declared, so code in the same assembly can still read
 * and write them. The constructor is internal, so instances are made inside the assembly, as
 * SystemSettingsPackage.Install does.
 */
using Ixdalin.Utilities.DataStructures;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;
using AlarmMode = Ixdalin.Vms.Core.AlarmMode;

namespace ObjectRepository.Packages.SystemSettings
{
	[DataClass(typeof(SystemSettingsPackage))]
	public class SystemSettingsDataObject : DataObject
	{
		internal SystemSettingsDataObject()
		{
		}

		/// <summary>
		/// The setter stores the underlying int, so the getter unboxes an int before converting it
		/// to AlarmMode. A number with no named AlarmMode member comes back as that raw value
		/// rather than failing.
		/// </summary>
		[DataMember]
		public AlarmMode AlarmMode
		{
			get { return (AlarmMode) (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = (int) value; }
		}

		[DataMember]
		public int AlarmDwellTime
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int AlarmMaxCameos
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int AlarmAutoClearTime
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Install still seeds this obsolete value with 30.
		/// </summary>
		[DataMember(IsObsolete = true)]
		internal int AlarmPlaybackRewindTime
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int SequenceDwellTime
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember(IsObsolete = true)]
		internal bool InterruptScreenSaver
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Install seeds this obsolete value from DefaultAlarmRecordingTimeLimit, giving 15.
		/// </summary>
		[DataMember(IsObsolete = true)]
		internal int AlarmAudioRepeatTime
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember(IsObsolete = true)]
		internal bool RepeatAlarmAudio
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int ManualAlarmRecordingTime
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Install sets this to true, and upgrade step 5 forces true on existing data as well.
		/// </summary>
		[DataMember]
		public bool IsPeriodicDeviceCorrectionDisabled
		{
			get { return (bool)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Carries no DataMember attribute, so nothing is stored under this name. The value lives
		/// only in scanMode, whose private setter can be reached from outside this class only
		/// through this property.
		/// </summary>
		public ScanMode ScanMode
		{
			get { return (ScanMode) scanMode; }
			set { scanMode = (int) value; }
		}

		[DataMember]
		internal int scanMode
		{
			get { return (int)this[MethodBase.GetCurrentMethod()]; }
			private set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember(IsObsolete = true)]
		internal int LastArchiveId
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			private set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Install sets this to false, and upgrade step 6 resets existing data to false.
		/// </summary>
		[DataMember]
		public bool EnforceDefaultPassword
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		internal bool EnforceGlobalChapPassword
		{
			get { return (bool)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public string DefaultPassword
		{
			get { return (string) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember(IsObsolete = true)]
		public bool AdvancedStateDisplayEnabled
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Stored as int and converted on read, in the same way as AlarmMode.
		/// </summary>
		[DataMember]
		public AdvancedStateDisplayMode AdvancedStateDisplayMode
		{
			get { return (AdvancedStateDisplayMode) (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = (int) value; }
		}

		/// <summary>
		/// Install and upgrade step 7 both set this to false and the inactivity time below to 30.
		/// </summary>
		[DataMember]
		public bool AutoLogoffEnforce
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}


		[DataMember]
		public int AutoLogoffInactivityTimeInMin
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public bool MultipleLogonOfOperatorsDenied
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public bool IsPowerViewerInstallationMode
		{
			get { return (bool) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Install sets this to false, but upgrade step 8 sets existing data to true.
		/// </summary>
		[DataMember]
		public bool MultiRowAlarmDisplay
		{
			get { return (bool)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public string GlobalIscsiChapPassword
		{
			get { return (string)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public bool AlarmRecordingTimeLimitEnabled
		{
			get { return (bool)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Install seeds this with 15 from DefaultAlarmRecordingTimeLimit and leaves the enabled
		/// flag false. Upgrade step 10 sets only this limit.
		/// </summary>
		[DataMember]
		public int AlarmRecordingTimeLimit
		{
			get { return (int)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public string TimeServerAddressForEncoder
		{
			get { return (string)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Derived, not stored. A null or empty password yields false, while a single space counts
		/// as set and yields true.
		/// </summary>
		public bool IsGlobalChapPasswordSet
		{
			 get { return !String.IsNullOrEmpty(this.GlobalIscsiChapPassword); }
		}

		[DataMember]
		public bool IsMapBasedTrackingAssistantEnabled
		{
			get { return (bool)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public bool IsPrivacyOverlayEnabled
		{
			get { return (bool)this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}
	}
}
