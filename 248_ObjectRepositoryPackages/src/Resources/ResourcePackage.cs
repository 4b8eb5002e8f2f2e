/*
 * Registers the resource data package with the object repository and handles its install and
 * migration steps. Install seeds three default sounds, each keyed by a fixed Guid in DefaultData,
 * and creates the single root resource node; both steps check for existing objects first, so
 * Install can run repeatedly. Upgrade migrates stored data from older major versions, and
 * ReintegrateBranch declines any branch merge.
 */
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.TypeSystem;
using ObjectRepository.Types;
using System;
using System.IO;

namespace ObjectRepository.Packages.Resources
{
    /// <summary>
    /// Package for management of external resources referenced by funktion blocks.
    /// This package is the root for all resources.
    /// </summary>
    [DataPackage(MajorVersion = 4, MinorVersion = 3)]
    public class ResourcePackage : IAuthorizationCreator, IDataPackage
    {

        public void CreateAuthorization(ObjectBroker broker, DataObject newObject, UserGroupBaseDataObject userGroup)
        {
        }

        #region Install / Uninstall Member

        public void Install(ObjectBroker broker)
        {
            // add default sounds
            DateTime utcTime = DateTime.UtcNow;
            // Truncating to midnight gives day resolution: a run at 14:30 UTC stamps the sounds
            // with 00:00 UTC of that day. Date keeps the Utc kind, so the next ToUniversalTime
            // returns the same value.
            utcTime = utcTime.Date; // remove the daytime, so we have a day resolution.
            DateTime creationTimeUtc = utcTime.ToUniversalTime();
            IExtent dDataExtent = broker[typeof(DefaultAudioResourceDataObject)];
            for (int i = 0; i < DefaultData.Length; i++)
            {
                // Each default is looked up by DefaultIdentifier, so only missing ones are created
                // and existing ones are left untouched even if renamed.
                if (dDataExtent.Filter("DefaultIdentifier", DefaultData[i].Id).Exists() == false)  // something to do
                {
                    CreateDefaultAudio(DefaultData[i].Name, DefaultData[i].Id, creationTimeUtc, broker);
                }
            }
            // The root is created only if no RootResourceDataObject exists, so repeated installs
            // keep a single root.
            if (!broker[typeof(RootResourceDataObject)].Exists())
            {
                broker.Add(new RootResourceDataObject());
            }
        }

        /// <summary>
        /// Pairs a fixed identifier with the name used both as the audio lookup key and as the new
        /// object's file name.
        /// </summary>
        private struct GuidNamePair
        {
            public Guid Id;
            public string Name;
            public GuidNamePair(Guid Id, string Name)
            {
                this.Id = Id;
                this.Name = Name;
            }
        }

        /// <summary>
        /// Install matches existing default sounds by these Guids, so changing one would add a
        /// second copy of that sound.
        /// </summary>
        private static GuidNamePair[] DefaultData = new GuidNamePair[]{
            new GuidNamePair( new Guid("{3C949582-AE96-45a6-9A6D-F25C52510F38}"), Res.GARTEVO_AlarmBell_Name),
            new GuidNamePair( new Guid("{A05B3997-6A3A-4e63-8A00-EDBFE6D20A27}"), Res.GARTEVO_AlarmBleep_Name),
            new GuidNamePair( new Guid("{49189006-4C73-4ee8-95A7-E00AEB0C7659}"), Res.GARTEVO_AlarmDodong_Name ),
        };


        public bool Upgrade(MigrationHelper migHelper, int majorVersion)
        {
            // Version 2 ensures a root exists and attaches every resource without a parent to it.
            if (majorVersion == 2)
            {
                // add root resource (if not exist)
                RootResourceDataObject rootRes = (RootResourceDataObject)migHelper.Broker[typeof(RootResourceDataObject)].GetFirst();
                if (rootRes == null)
                {
                    rootRes = (RootResourceDataObject)migHelper.Broker.Add(new RootResourceDataObject());
                }
                foreach (ResourceDataObject res in migHelper.Broker[typeof(ResourceDataObject)])
                {
                    if (res.Parent == null)
                    {
                        res.Parent = rootRes;
                    }
                }

                return true;
            }
            else if (majorVersion == 3)
            {
                // Version 3 reads the values stored under the old BaseResourceDataObject member
                // codes for the root's object id and writes them, one member at a time, into the
                // current properties, local and UTC timestamps alike.
                RootResourceDataObject rootRes = (RootResourceDataObject)migHelper.Broker[typeof(RootResourceDataObject)].GetFirst();
                ObjectId objId = DataObject.GetObjectId(rootRes);
                ObjectRepository.Types.TypeCode memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "FileName", typeof(string));
                rootRes.FileName = (string)migHelper.GetMemberValue(objId, memberCode, ValueDataType.String);
                memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "Data", typeof(byte[]));
                rootRes.Data = (byte[])migHelper.GetMemberValue(objId, memberCode, ValueDataType.Binary);
                memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "Description", typeof(string));
                rootRes.Description = (string)migHelper.GetMemberValue(objId, memberCode, ValueDataType.String);
                memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "FileCreationTime", typeof(DateTime));
                rootRes.FileCreationTime = (DateTime)migHelper.GetMemberValue(objId, memberCode, ValueDataType.DateTimeType);
                memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "FileCreationTimeUtc", typeof(DateTime));
                rootRes.FileCreationTimeUtc = (DateTime)migHelper.GetMemberValue(objId, memberCode, ValueDataType.DateTimeType);
                memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "ImportTime", typeof(DateTime));
                rootRes.ImportTime = (DateTime)migHelper.GetMemberValue(objId, memberCode, ValueDataType.DateTimeType);
                memberCode = TypeManager.CreateMemberCode("ResourcePackage", "BaseResourceDataObject", "ImportTimeUtc", typeof(DateTime));
                rootRes.ImportTimeUtc = (DateTime)migHelper.GetMemberValue(objId, memberCode, ValueDataType.DateTimeType);

                return true;
            }
            else if (majorVersion == 4)
            {
                // Version 4 needs no data change; any other version returns false, reporting the
                // upgrade as not possible.
                return true;
            }
            return false; // no other upgrade alowed
        }


        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Branch reintegration is never accepted: the out version is -1 and false is returned.
            resultingVersion = -1;
            return false;
        }

        /// <summary>
        /// Creates default audio resource objects
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ident"></param>
        /// <param name="creationTimeUtc"></param>
        /// <param name="broker"></param>
        private static void CreateDefaultAudio(string name, Guid ident, DateTime creationTimeUtc, ObjectBroker broker)
        {
            using (Stream s = Res.GetAudioAsStream(name))
            {
                using (BinaryReader br = new BinaryReader(s))
                {
                    DefaultAudioResourceDataObject res;
                    // The whole stream is read into memory; the name also becomes FileName and
                    // DisplayName, and the parent is left null.
                    res = new DefaultAudioResourceDataObject(name, br.ReadBytes((int)s.Length), creationTimeUtc, null);
                    res.DefaultIdentifier = ident;
                    broker.Add(res);
                }
            }
        }


        #endregion

    }
}
