using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
	/// <summary>
	/// Settings for access to one remote server as a user group, with credentials.
	/// </summary>
	[DataClass(typeof(UserManagementPackage))]
	public class ServerAccessDataObject : DataObject
	{
		public ServerAccessDataObject()
		{ }

		public ServerAccessDataObject(ServerAccessDataObject srcDataObject)
		{
			Server = srcDataObject.Server;
			UserGroupAccessEnabled = srcDataObject.UserGroupAccessEnabled;
			UserGroupName = srcDataObject.UserGroupName;
			UserGroupUseAccessToken = srcDataObject.UserGroupUseAccessToken;
			// The password bytes are cloned so the copy and the source do not share one mutable
			// array. The Server reference is shared, and AccessTokenShallAllowUseOfConfigApi is
			// not copied; the copy keeps that property's default.
			UserGroupPassword = (byte[])srcDataObject.UserGroupPassword?.Clone();
			ClearTextPassword = srcDataObject.ClearTextPassword;
		}

		///<exclude/>
		[DataMember(Binding.Aggregate)]
		public ServerDataObject Server
		{
			get { return (ServerDataObject)(DataObject)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public bool UserGroupAccessEnabled
		{
			get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public string UserGroupName
		{
			get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public byte[] UserGroupPassword
		{
			get { return (byte[])this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		///<exclude/>
		[DataMember]
		public string ClearTextPassword
		{
			get { return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		///   <para>Gets or sets the value whether the user group at remote is valid and uses an access token to identify as member.</para>
		/// </summary>
		[DataMember]
		public bool UserGroupUseAccessToken
		{
			get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}

		/// <summary>
		///   <para>Gets or sets the value whether the user group at remote is allowed to use the Config API.</para>
		/// </summary>
		[DataMember]
		public bool AccessTokenShallAllowUseOfConfigApi
		{
			get { return (bool)this[System.Reflection.MethodInfo.GetCurrentMethod()]; }
			set { this[System.Reflection.MethodInfo.GetCurrentMethod()] = value; }
		}
	}
}
