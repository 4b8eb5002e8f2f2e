/*
 * Indexes four-eyes groups by display name to the user group names in their pairs, so a user
 * group's four-eyes memberships can be listed by name. CreateMapping must run before
 * Get4EyesGroups, which otherwise returns an empty string. Later broker changes appear only after
 * CreateMapping is called again.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using System.Collections.Generic;
    using System.Text;

    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.UserManagement;

    internal class FourEyeGroupMapper
    {
        /// <summary>
        /// Dictionary contains available group pairs for each 4-eyes group
        /// </summary>
        private readonly Dictionary<string, List<string>> fourEyesGroups = new Dictionary<string, List<string>>();

        private readonly IObjectBroker broker;

        public FourEyeGroupMapper(IObjectBroker broker)
        {
            this.broker = broker;
        }

        /// <summary>
        /// Rebuilds the map from scratch. Four-eyes groups with the same display name share one
        /// list, and each list keeps each user group name once, in first-seen order.
        /// </summary>
        public void CreateMapping()
        {
            this.fourEyesGroups.Clear();
            foreach (FourEyesGroupDataObject fourEyeGroup in this.broker[typeof(FourEyesGroupDataObject)])
            {
                string fourEyeGroupName = fourEyeGroup.DisplayName;
                List<string> userGroupNames;
                if (this.fourEyesGroups.ContainsKey(fourEyeGroupName))
                {
                    userGroupNames = this.fourEyesGroups[fourEyeGroupName];
                }
                else
                {
                    userGroupNames = new List<string>();
                    this.fourEyesGroups.Add(fourEyeGroupName, userGroupNames);
                }

                foreach (FourEyesPair pair in fourEyeGroup.Pairs)
                {
                    string groupName01 = pair.UserGroup1.DisplayName;
                    string groupName02 = pair.UserGroup2.DisplayName;
                    if (!userGroupNames.Contains(groupName01))
                    {
                        userGroupNames.Add(groupName01);
                    }

                    if (!userGroupNames.Contains(groupName02))
                    {
                        userGroupNames.Add(groupName02);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the comma-joined names, without spaces, of every four-eyes group whose list
        /// contains name, using case-sensitive default string equality. Returns an empty string
        /// when none match. Example: FE1 with pair (A, B) and FE2 with pair (B, C) give "FE1,FE2"
        /// for B, in the dictionary's enumeration order.
        /// </summary>
        public string Get4EyesGroups(string name)
        {
            var sb = new StringBuilder();
            bool first = true;
            foreach (var pair in this.fourEyesGroups)
            {
                if (pair.Value.Contains(name))
                {
                    if (!first)
                    {
                        sb.Append(",");
                    }

                    sb.Append(pair.Key);
                    first = false;
                }
            }

            return sb.ToString();
        }
    }
}
