/*
 * Seeds and migrates the settings objects of the system settings package inside an object broker.
 * Install adds a default instance of each of four object types, but only when none of that type
 * exists, so running it again adds no duplicates. Upgrade takes a major version number and applies
 * only that version's step. It returns true for versions 2 through 13 and false for any other
 * number. Shared factory methods give Install and Upgrade the same defaults for the video network
 * and audit trail objects. SystemSettings is a static shortcut that fetches the first settings
 * object from a broker.
 */
using System;
using System.Collections.Generic;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SystemSettings
{
	/// <summary>
	/// 13 is also the highest version that Upgrade handles.
	/// </summary>
	[DataPackage(MajorVersion = 13, MinorVersion = 1)]
	public class SystemSettingsPackage : IDataPackage
	{
		private const string DefaultLogbookDB = "packet size=4096;integrated security=SSPI;data source=\"(local)\\GARTEVO\";persist security info=False;initial catalog=GARTEVOLogbook";
		private const string DefaultImportDB = "packet size=4096;integrated security=SSPI;data source=\"(local)\\BVMSIMPORT\";persist security info=False;initial catalog=GARTEVOLogbookImport;pooling=false";
		private const int DefaultRetentionTimeInDays = 365;
		private const int DefaultAlarmRecordingTimeLimit = 15;
		private const bool DefaultAutoDeleteEntriesOlderThanRetentionTime = false;
		public const int DefaultAlarmMaxCameos = 5;

		public void Install(ObjectBroker broker)
		{
			// Every block in Install first checks Exists, so existing user settings are never
			// overwritten.
			if (!broker[typeof(SystemSettingsDataObject)].Exists())
			{
				SystemSettingsDataObject systemSettingsDataObject = new SystemSettingsDataObject
				{
					AlarmDwellTime = 10,
					AlarmAutoClearTime = 30,
					AlarmMaxCameos = DefaultAlarmMaxCameos,
					AlarmMode = Ixdalin.Vms.Core.AlarmMode.Ignore,
					AlarmPlaybackRewindTime = 30,
					SequenceDwellTime = 10,
					ManualAlarmRecordingTime = 10,
					AlarmAudioRepeatTime = DefaultAlarmRecordingTimeLimit,
					IsPeriodicDeviceCorrectionDisabled = true,
					EnforceDefaultPassword = false,
					AutoLogoffEnforce = false,
					AutoLogoffInactivityTimeInMin = 30,
					MultiRowAlarmDisplay = false,
					AlarmRecordingTimeLimit = DefaultAlarmRecordingTimeLimit,
					AlarmRecordingTimeLimitEnabled = false
				};
				broker.Add(systemSettingsDataObject);
			}

			if (!broker[typeof (LogbookSettingsDataObject)].Exists())
			{
				LogbookSettingsDataObject logbookSettingsDataObject = new LogbookSettingsDataObject
				{
					ConnectionString = DefaultLogbookDB,
					ConnectionStringImportDb = DefaultImportDB,
					AutoDeleteEntriesOlderThanRetentionTime = DefaultAutoDeleteEntriesOlderThanRetentionTime,
					RetentionTimeInDays = DefaultRetentionTimeInDays
				};
				broker.Add(logbookSettingsDataObject);
			}

			// No port mapping object is installed here. Upgrade step 3 is the only place one is
			// created, and step 11 removes all of them.
			if (!broker[typeof (VideoNetworkDataObject)].Exists())
			{
				broker.Add(CreateDefaultVideoNetwork());
			}

			if (!broker[typeof(AuditTrailSettingsDataObject)].Exists())
			{
				broker.Add(CreateDefaultAuditTrailSettings());
			}
		}

		/// <summary>
		/// Used only by upgrade step 3. It defines a single range from 50000 to 65535, which is the
		/// highest TCP/UDP port.
		/// </summary>
		private static PortMappingSettingsDataObject CreateDefaultPortMappingSettings()
		{
			return new PortMappingSettingsDataObject
			{
				PortMappingEnabled = false,
				PortRanges = { new PortRangeDataObject(50000, 65535) }
			};
		}

		/// <summary>
		/// Empty strings are used rather than null for the unset adapter and address.
		/// </summary>
		private static VideoNetworkDataObject CreateDefaultVideoNetwork()
		{
			return new VideoNetworkDataObject
			{
				NetworkAdapterId = string.Empty,
				NetworkAdapterName = string.Empty,
				LocalHostIPv4Address = string.Empty
			};
		}

		/// <summary>
		/// Sets AuditTrailCulture, which the object built inline by upgrade step 12 lacks.
		/// </summary>
		private static AuditTrailSettingsDataObject CreateDefaultAuditTrailSettings()
		{
			return new AuditTrailSettingsDataObject
			{
				MaximumRetentionTime = DefaultRetentionTimeInDays,
				AuditTrailRecordingEnabled = false,
				AuditTrailCulture = "en-US"
			};
		}

		/// <summary>
		/// Each branch is one independent step. For example, majorVersion 9 resets the logbook to
		/// 365 days of retention with auto-delete off and returns true, while 1 or 14 matches no
		/// branch and returns false.
		/// </summary>
		public bool Upgrade(MigrationHelper helper, Int32 majorVersion)
		{
			if (majorVersion == 2)
			{
				LogbookSettingsDataObject logbookSettingsDataObject = helper.Broker[typeof(LogbookSettingsDataObject)].GetFirst() as LogbookSettingsDataObject;
				// Fills the import connection string only when it is null or empty, so a value
				// already configured is kept.
				if (String.IsNullOrEmpty(logbookSettingsDataObject.ConnectionStringImportDb))
				{
					logbookSettingsDataObject.ConnectionStringImportDb = DefaultImportDB;
				}

				return true;
			}

			if (majorVersion == 3)
			{
				// The Exists check lets this step run twice without adding a second port mapping
				// object.
				if (!helper.Broker[typeof(PortMappingSettingsDataObject)].Exists())
				{
					helper.Broker.Add(CreateDefaultPortMappingSettings());
				}

				return true;
			}

		    if (majorVersion == 4)
		    {
		        if (!helper.Broker[typeof(VideoNetworkDataObject)].Exists())
		        {
		            helper.Broker.Add(CreateDefaultVideoNetwork());
		        }

                return true;
			}

		    if (majorVersion == 5)
		    {
                // Steps 5 to 10 work on the first object returned by GetFirst and overwrite the
                // stored value without checking it.
                SystemSettingsDataObject systemSettingsDataObject = (SystemSettingsDataObject)helper.Broker[typeof(SystemSettingsDataObject)].GetFirst();
                systemSettingsDataObject.IsPeriodicDeviceCorrectionDisabled = true;
				return true;
		    }
			
			if (majorVersion == 6)
			{
                SystemSettingsDataObject systemSettingsDataObject = (SystemSettingsDataObject)helper.Broker[typeof(SystemSettingsDataObject)].GetFirst();
				systemSettingsDataObject.EnforceDefaultPassword = false;
				return true;
            }
		    if (majorVersion == 7)
		    {
                SystemSettingsDataObject systemSettingsDataObject = (SystemSettingsDataObject)helper.Broker[typeof(SystemSettingsDataObject)].GetFirst();
			    systemSettingsDataObject.AutoLogoffEnforce = false;
				systemSettingsDataObject.AutoLogoffInactivityTimeInMin = 30;
				return true;
			}

			if (majorVersion == 8)
		    {
                SystemSettingsDataObject systemSettingsDataObject = (SystemSettingsDataObject)helper.Broker[typeof(SystemSettingsDataObject)].GetFirst();
			    systemSettingsDataObject.MultiRowAlarmDisplay = true;
			    return true;
			}

			if (majorVersion == 9)
			{
				LogbookSettingsDataObject logbookSettingsDataObject = (LogbookSettingsDataObject)helper.Broker[typeof(LogbookSettingsDataObject)].GetFirst();
				logbookSettingsDataObject.AutoDeleteEntriesOlderThanRetentionTime = DefaultAutoDeleteEntriesOlderThanRetentionTime;
				logbookSettingsDataObject.RetentionTimeInDays = DefaultRetentionTimeInDays;
				return true;
			}

			if (majorVersion == 10)
			{
				SystemSettingsDataObject systemSettingsDataObject = (SystemSettingsDataObject) helper.Broker[typeof (SystemSettingsDataObject)].GetFirst();
				systemSettingsDataObject.AlarmRecordingTimeLimit = DefaultAlarmRecordingTimeLimit;
				return true;
			}

			if (majorVersion == 11)
			{
				// Delete superfluous port mapping objects
				var portMappingObjects = helper.Broker[typeof (PortMappingSettingsDataObject)];
				// Removes every port mapping object, including any that step 3 added.
				foreach (object portMappingObject in portMappingObjects)
				{
					helper.Broker.Remove(portMappingObject);
				}

				return true;
			}
			
			if (majorVersion == 12)
			{
				if (!helper.Broker[typeof(AuditTrailSettingsDataObject)].Exists())
				{
					// This object gets no AuditTrailCulture. Step 13 then sets one on every audit
					// trail object.
					AuditTrailSettingsDataObject auditTrailSettingsDataObject = new AuditTrailSettingsDataObject()
					{
						MaximumRetentionTime = DefaultRetentionTimeInDays,
						AuditTrailRecordingEnabled = false
					};
					helper.Broker.Add(auditTrailSettingsDataObject);
				}

				return true;
			}

			if (majorVersion == 13)
			{
				// The foreach casts each element explicitly, so an element of any other type would
				// throw InvalidCastException.
				foreach (AuditTrailSettingsDataObject auditTrailSettings in helper.Broker[typeof(AuditTrailSettingsDataObject)])
				{
					auditTrailSettings.AuditTrailCulture = "en-US";
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Branch reintegration is not supported: it always reports false with resultingVersion -1.
		/// </summary>
		public bool ReintegrateBranch(MigrationHelper helper, Int32 newMajorVersion, String sourceBranch, out Int32 resultingVersion)
		{
			resultingVersion = -1;
			return false;
		}

	    public static SystemSettingsDataObject SystemSettings(IObjectBroker broker)
	    {
	        // Uses a direct cast, so a null result stays null, but a non-null object of another
	        // type throws InvalidCastException.
	        return (SystemSettingsDataObject)broker[typeof(SystemSettingsDataObject)].GetFirst();
	    }
	}
}
