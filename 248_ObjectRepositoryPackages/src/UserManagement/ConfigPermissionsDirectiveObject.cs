/*
 * Holds one set of boolean configuration permissions plus a list of user groups, all read and
 * written through the base DirectiveObject indexer rather than through fields of this class. Each
 * property accessor passes its own running method as the indexer key, and the getters cast
 * whatever comes back to the declared type. Initialize fills the booleans with one value.
 * SynchronizePermissionedUserGroups trims AllowedGroups to match the ConfigureUsers and
 * ConfigureEnterpriseUsers flags. Neither method calls the other, so callers decide when each one
 * runs and in which order.
 */
using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
	/// <summary>
	/// The class declares no fields, so every piece of its state goes through the base indexer used
	/// by the property accessors below.
	/// </summary>
	[DataClass(typeof(UserManagementPackage))]
	public class ConfigPermissionsDirectiveObject : DirectiveObject
	{
		/// <summary>
		/// Sets every boolean permission to defaultPermissionValue; for example, Initialize(false)
		/// leaves each listed permission reading false. CallRrasConfiguration is the one boolean
		/// left out, so it keeps whatever the base store already holds. AllowedGroups is not
		/// touched either. A new permission property has to be added here as well if it should take
		/// the default.
		/// </summary>
		public void Initialize(bool defaultPermissionValue)
		{
			LogonToConfigClient = defaultPermissionValue;
			ChangeDeviceProperties = defaultPermissionValue;
			ShowVcaTab = defaultPermissionValue;
			ShowWebBrowser = defaultPermissionValue;
			ShowVrmMonitor = defaultPermissionValue;
			ChangeSubjectGroups = defaultPermissionValue;
			ChangeLogicalTree = defaultPermissionValue;
			ChangeExistingElementsOnMaps = defaultPermissionValue;
			AddAndEditCameraSequences = defaultPermissionValue;
			ChangeRecordingSchedules = defaultPermissionValue;
			ChangeTaskSchedules = defaultPermissionValue;
			ChangeCameraSettings = defaultPermissionValue;
			ChangeMinMaxRetentionTime = defaultPermissionValue;
			ChangeRecordingQualitySettings = defaultPermissionValue;
			BypassAndUnbypassDevices = defaultPermissionValue;
			ConfigureScheduledRecordingSettings = defaultPermissionValue;
			ConfigurePtzSettings = defaultPermissionValue;
			ChangeEventSettings = defaultPermissionValue;
			ChangeAlarmSettings = defaultPermissionValue;
			ChangeGeneralAlarmSettings = defaultPermissionValue;
			ConfigureResourceManager = defaultPermissionValue;
			ConfigureUsers = defaultPermissionValue;
			ConfigureUserGroups = defaultPermissionValue;
			ConfigureLdapServerSettings = defaultPermissionValue;
			ConfigureAccessTokenSettings = defaultPermissionValue;
			ConfigureTrustedCertificateSettings = defaultPermissionValue;
			ConfigureEnterpriseUsers = defaultPermissionValue;
			CallActivationManager = defaultPermissionValue;
			CallExportImportConfiguration = defaultPermissionValue;
			ExportDeviceInformationForOpc = defaultPermissionValue;
			CallInitialDeviceScan = defaultPermissionValue;
			CallProtectDevicesWithDefaultPassword = defaultPermissionValue;
			ChangeIpConfiguration = defaultPermissionValue;
			ShowScriptEditor = defaultPermissionValue;
			CallResourceConverter = defaultPermissionValue;
			ShowLicenseManager = defaultPermissionValue;
			ConfigPermissionsReports = defaultPermissionValue;
			ExportToCsvFile = defaultPermissionValue;
			ChangeSnmpSettings = defaultPermissionValue;
			ShowOptions = defaultPermissionValue;
			ChangeRemoteAccessSettings = defaultPermissionValue;
			ConfigureAuditTrailSettings = defaultPermissionValue;
			AccessAuditTrailData = defaultPermissionValue;
			AccessExportAuditTrailData = defaultPermissionValue;
			AccessWorkstationMonitoring = defaultPermissionValue;
			AllowDisconnectWorkstation = defaultPermissionValue;
		}

		/// <summary>
		/// Marked obsolete and, unlike the permission flags below it, carries no
		/// UserGroupPermission attribute, yet Initialize still writes it.
		/// </summary>
		[DataMember(IsObsolete = true)]
		public bool LogonToConfigClient
		{
			// MethodInfo.GetCurrentMethod() returns the accessor that is running,
			// get_LogonToConfigClient here and set_LogonToConfigClient in the setter, and that
			// object is the indexer key. The cast unboxes the result, so a null or non-bool stored
			// value throws. Every boolean property below repeats this same pattern.
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// From here on, each permission flag carries UserGroupPermission with CanBeCopied set in
		/// addition to DataMember; only the two obsolete flags lack it.
		/// </summary>
		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeDeviceProperties
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ShowVcaTab
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ShowWebBrowser
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ShowVrmMonitor
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeSubjectGroups
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeLogicalTree
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeExistingElementsOnMaps
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool AddAndEditCameraSequences
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeRecordingSchedules
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeTaskSchedules
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeCameraSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeMinMaxRetentionTime
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeRecordingQualitySettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool BypassAndUnbypassDevices
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureScheduledRecordingSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigurePtzSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeEventSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeAlarmSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeGeneralAlarmSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureResourceManager
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Read by SynchronizePermissionedUserGroups: when it is false, Local groups are dropped
		/// from AllowedGroups.
		/// </summary>
		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureUsers
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureUserGroups
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// Read by SynchronizePermissionedUserGroups: when it is false, Multisite groups are
		/// dropped from AllowedGroups.
		/// </summary>
		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureEnterpriseUsers
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureLdapServerSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureAccessTokenSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureTrustedCertificateSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool CallActivationManager
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool CallExportImportConfiguration
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ExportDeviceInformationForOpc
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool CallInitialDeviceScan
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool CallProtectDevicesWithDefaultPassword
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeIpConfiguration
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ShowScriptEditor
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool CallResourceConverter
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		/// The second obsolete flag. Initialize does not set it, so its value comes only from the
		/// base store or from a direct assignment.
		/// </summary>
		[DataMember(IsObsolete = true)]
		public bool CallRrasConfiguration
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ShowLicenseManager
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigPermissionsReports
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ExportToCsvFile
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeSnmpSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ShowOptions
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ChangeRemoteAccessSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool AccessAuditTrailData
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool AccessExportAuditTrailData
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool ConfigureAuditTrailSettings
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool AccessWorkstationMonitoring
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}

		[UserGroupPermission(CanBeCopied = true)]
		[DataMember]
		public bool AllowDisconnectWorkstation
		{
			get { return (bool)base[MethodInfo.GetCurrentMethod()]; }
			set { base[MethodInfo.GetCurrentMethod()] = value; }
		}
		
		/// <summary>
		/// The DataMember attribute names UserGroupBaseDataObject as the element type, which
		/// matches the type SynchronizePermissionedUserGroups uses to enumerate the list.
		/// </summary>
		[DataMember(typeof(UserGroupBaseDataObject))]
		public IValueList AllowedGroups
		{
			// There is no setter, so the list can only be changed in place through the returned
			// object, as SynchronizePermissionedUserGroups does with Remove.
			get
			{
				// The stored value is cast to the concrete ValueList before being handed out as
				// IValueList. Any other type stored under this key throws InvalidCastException,
				// while a null passes through as null.
				return (ValueList)base[MethodInfo.GetCurrentMethod()];
			}
		}

		/// <summary>
		/// Removes from AllowedGroups the groups that the two user-configuration flags no longer
		/// permit and leaves every other group in place. For example, take a list holding a Local
		/// group A, a Multisite group B and a group C of another type. With ConfigureUsers false
		/// and ConfigureEnterpriseUsers true, B and C remain. With both flags false, only C
		/// remains. With both flags true, nothing changes.
		/// </summary>
		public void SynchronizePermissionedUserGroups()
		{
			// When the flag is true this whole block is skipped, so Local groups already in the
			// list stay; nothing in this method adds groups back.
			if (!ConfigureUsers)
			{
				// Matches are gathered first and removed in a separate loop, so the list is not
				// modified while the foreach is still enumerating it.
				List<UserGroupBaseDataObject> listOfGroupsToBeRemoved = new List<UserGroupBaseDataObject>();
				// The typed foreach casts each element to UserGroupBaseDataObject, so an element
				// of any other type throws InvalidCastException here.
				foreach (UserGroupBaseDataObject userGroupBaseDataObject in AllowedGroups)
				{
					if (userGroupBaseDataObject.UserGroupType == Core.UserGroupType.Local)
					{
						listOfGroupsToBeRemoved.Add(userGroupBaseDataObject);
					}
				}

				// Removal uses the exact object references collected above, one Remove call per
				// matching group.
				foreach (UserGroupBaseDataObject userGroupBaseDataObject in listOfGroupsToBeRemoved)
				{
					AllowedGroups.Remove(userGroupBaseDataObject);
				}
			}

			// This pass runs after the Local pass and therefore enumerates the list already
			// reduced by it. The two passes select different group types, so their order does not
			// change the result.
			if (!ConfigureEnterpriseUsers)
			{
				List<UserGroupBaseDataObject> listOfGroupsToBeRemoved = new List<UserGroupBaseDataObject>();
				// Same collect-then-remove pattern as the Local pass, this time matching Multisite
				// groups.
				foreach (UserGroupBaseDataObject userGroupBaseDataObject in AllowedGroups)
				{
					if (userGroupBaseDataObject.UserGroupType == Core.UserGroupType.Multisite)
					{
						listOfGroupsToBeRemoved.Add(userGroupBaseDataObject);
					}
				}

				foreach (UserGroupBaseDataObject userGroupBaseDataObject in listOfGroupsToBeRemoved)
				{
					AllowedGroups.Remove(userGroupBaseDataObject);
				}
			}
		}
	}
}
