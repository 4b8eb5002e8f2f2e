/*
 * Sets up the power user group under the root group, reusing an existing one from the broker,
 * enabling user events in its directives and adding its initial user.
 */
using ObjectRepository.Packages.Core;
using Ixdalin.Vms.Shared.Cryptography;

namespace ObjectRepository.Packages.UserManagement
{
	public class PowerGroupCreator
	{
		/// <exclude />
		public static void Create(ObjectBroker broker, UserGroupRootDataObject rootGroup, IHashEngine hashEngine)
		{
			UserGroupPowerDataObject powerGroup = GetPowerGroup(broker);
			Helper.InitUserGroup(broker, Res.UserGroupPowerName, powerGroup);
			rootGroup.UserGroups.Add(powerGroup);

			UserGroupDirectiveObject directives = Helper.GetUserGroupDirectives(broker, powerGroup);
			directives.UserEvents = true;

			Helper.CreateAndAddUser(Res.UserPowerName, powerGroup, hashEngine, string.Empty);
		}

		/// <exclude />
		private static UserGroupPowerDataObject GetPowerGroup(ObjectBroker broker)
		{
			UserGroupPowerDataObject powerGroup;
			// Takes the first stored power group; a new object is made only when the broker holds
			// none.
			powerGroup = broker[typeof(UserGroupPowerDataObject)].GetFirst() as UserGroupPowerDataObject;
			if (powerGroup == null)
			{
				powerGroup = new UserGroupPowerDataObject();
			}
			return powerGroup;
		}

	}
}
