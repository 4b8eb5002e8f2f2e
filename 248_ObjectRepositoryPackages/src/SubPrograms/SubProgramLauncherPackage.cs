/*
 * Defines two kinds of launchable entries and the package that installs and migrates them. A
 * SubProgramLauncherDataObject keeps "path|arguments" as UTF-8 bytes in its resource. A
 * MonitorWallDataObject builds a MonitorWallControl.exe command line from its decoder channel and
 * settings, then encrypts the arguments. Both expose their result through InterpretResourceData as
 * a string dictionary, and monitor walls are grouped under a MonitorWallRootDataObject that
 * Install creates when none exists. Upgrade steps rewrite stored data per major version, and the
 * version 6 step deletes all monitor walls and roots.
 */
using System.Collections.Generic;
using ObjectRepository.Packages.Vms;
using System.Text;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.SubPrograms
{
    /// <summary>
    /// Launches the monitor wall control program against one decoder channel. DecoderChannel must
    /// be set before InterpretResourceData is read, because building the path and arguments throws
    /// otherwise.
    /// </summary>
    [DataClass(typeof(SubProgramLauncherPackage))]
    internal class MonitorWallDataObject
        : Devices.CompositeDeviceDataObject, IDisplayable, IAssignable, ISubProgramOrMonitorWall
    {
        /// <summary>
        /// Keys of the dictionary returned by InterpretResourceData, with the same text as the
        /// SubProgramLauncherDataObject constants of the same names.
        /// </summary>
        public const string FileNameKey = "FileName";
        public const string ArgumentsKey = "Arguments";
        public const string IdKey = "Id";
        public const string DisplayNameKey = "DisplayName";

        #region Constructors
        /// <summary>
        /// Intentionally left protected
        /// </summary>
        protected MonitorWallDataObject()
        {
        }

        /// <summary>
        /// Init constructor
        /// </summary>
        /// <param name="displayName"></param>
        public MonitorWallDataObject(string displayName, bool enableThumbnails)
            : this(displayName, enableThumbnails, 0)
        {
        }

        /// <summary>
        /// Init constructor
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="enableThumbnails"></param>
        /// <param name="initialSequenceNumber"></param>
        public MonitorWallDataObject(string displayName, bool enableThumbnails, int initialSequenceNumber)
        {
            // Sets the inherited display name field directly. The two-argument constructor passes
            // 0 here, which keeps the /s switch out of the arguments.
            this._DisplayName = displayName;
            this.EnableThumbnails = enableThumbnails;
            this.InitialSequenceNumber = initialSequenceNumber;
        }
        #endregion


        #region PersistentData: Decoder, DecoderChannel, MaxMonitors, EnableThumbnails, InitialSequenceNumber

        /// <summary>
        /// Read only by the version 5 upgrade, which moves the wall to the decoder's channel with
        /// monitor number 1 and then clears this member.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal VideoSDKDecoderDataObject Decoder
        {
            get { return (VideoSDKDecoderDataObject)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public DecoderChannelDataObject DecoderChannel
        {
            get { return (DecoderChannelDataObject)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Stored as text and copied verbatim into the /m switch when it is non-empty; no numeric
        /// check happens here.
        /// </summary>
        [DataMember]
        public string MaxMonitors
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool EnableThumbnails
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Only values above 0 produce a /s switch; 0 and negative values leave it out.
        /// </summary>
        [DataMember]
        public int InitialSequenceNumber
        {
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }
        #endregion


        #region IDisplayable Members

        public InstanceId InstanceId
        {
            get { return new InstanceId(Id, ServerId); }
        }

        #endregion

        /// <summary>
        /// CultureInfo.ToString gives the culture name, for example "de-DE". For the invariant
        /// culture it is empty, and the /l switch is then skipped.
        /// </summary>
        private string Lang
        {
            get { return System.Threading.Thread.CurrentThread.CurrentCulture.ToString(); }
        }

        private string ApplicationPath
        {
            get
            {
                // The channel check runs even though the path does not use the channel, so reading
                // InterpretResourceData throws InvalidOperationException early when no channel is
                // set.
                if (DecoderChannel == null)
                    throw new InvalidOperationException("member DecoderChannel is null");
                string assemblyPath = Assembly.GetExecutingAssembly().Location;
                string assemblyDirectory = System.IO.Path.GetDirectoryName(assemblyPath);
                StringBuilder applicationPath = new StringBuilder();
                // The executable is expected next to the executing assembly; for example, an
                // assembly in "C:\Vms\bin" yields "C:\Vms\bin\MonitorWallControl.exe".
                applicationPath.AppendFormat(@"{0}\{1}", assemblyDirectory, "MonitorWallControl.exe");
                return applicationPath.ToString();
            }
        }

        private string Arguments
        {
            get
            {
                if (DecoderChannel == null)
                    throw new InvalidOperationException("member DecoderChannel is null");
                // The switch order is fixed. For example, connection "x", MaxMonitors "4", monitor
                // 2, culture en-US, thumbnails on and sequence 3 give /c:"x" /m:4 /v:2 /l:en-US
                // /t:True /s:3, with the bool written as True or False.
                StringBuilder arguments = new StringBuilder();
                // Requires DecoderChannel to be a VideoSDKDecoderChannelDataObject whose Parent is
                // a VideoSDKDecoderDataObject. Another type throws InvalidCastException, and a
                // null Parent throws NullReferenceException.
                arguments.AppendFormat("/c:\"{0}\"", ((VideoSDKDecoderDataObject)DecoderChannel.Parent).ConnectionString);
                if (!string.IsNullOrEmpty(this.MaxMonitors))
                {
                    arguments.AppendFormat(" /m:{0}", this.MaxMonitors);
                }
                arguments.AppendFormat(" /v:{0}", ((VideoSDKDecoderChannelDataObject)DecoderChannel).MonitorNumber);
                if (!string.IsNullOrEmpty(Lang))
                {
                    arguments.AppendFormat(" /l:{0}", Lang);

                }
                arguments.AppendFormat(" /t:{0}", this.EnableThumbnails);
                if (InitialSequenceNumber > 0)
                {
                    arguments.AppendFormat(" /s:{0}", InitialSequenceNumber);
                }
                return arguments.ToString();
            }
        }

        /// <summary>
        /// encrypted arguments
        /// </summary>
        private string EncryptedArguments
        {
            // Encrypts the whole string from Arguments on every read, so any exception raised
            // while building the arguments surfaces here too.
            get
            {
                Guid guid = new Guid(0x00000000, 0x0000, 0x0000, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00);
                string result = StringEncryption.Encrypt(Arguments, guid);
                return result;
            }
        }

        #region ISubProgramOrMonitorWall Members

        /// <summary>
        /// The values are rebuilt on each read. Unlike SubProgramLauncherDataObject, there is no Id
        /// entry, and reading throws when DecoderChannel is unset.
        /// </summary>
        public Dictionary<string, string> InterpretResourceData
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>() 
				{
					{FileNameKey, ApplicationPath},
					{ArgumentsKey, EncryptedArguments},
					{DisplayNameKey, DisplayName}
				};
                return result;
            }
        }

        public bool IsMonitorWall
        {
            get { return true; }
        }

        #endregion

        #region Persistant data: AssignmentState

        /// <summary>
        /// For information about the allocation state
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public AssignmentState AssignmentState
        {
            // Stored as an integer. The cast back does not check that the number is a defined
            // AssignmentState member.
            get { return (AssignmentState)(int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = (int)value; }
        }
        #endregion
    }

    /// <summary>
    /// Definition of MonitorWalls
    /// </summary>
    [DataClass(typeof(SubProgramLauncherPackage))]
    internal class MonitorWallRootDataObject : DataObject
    {
        /// <summary>
        /// Composite collection holding the monitor walls. Each read wraps the stored value in a
        /// new ValueCollection bound to this root.
        /// </summary>
        [DataMember(typeof(MonitorWallDataObject), Binding.Composite)]
        public ValueCollection<MonitorWallDataObject> MonitorWalls
        {
            get { return new ValueCollection<MonitorWallDataObject>(base[MethodBase.GetCurrentMethod()], this); }
        }
    }

    /// <summary>
    /// Subprogram - link to external executable
    /// </summary>
    [DataClass(typeof(SubProgramLauncherPackage))]
    public class SubProgramLauncherDataObject : CoreDataObject, IResourceOwner, IDisplayable, ISubProgramOrMonitorWall
    {
        /// <summary>
        /// Separates the program path from its arguments in the resource bytes. Readers split only
        /// at the first separator, so any further separators stay inside the arguments.
        /// </summary>
        public const char Separator = '|';
        public const string FileNameKey = "FileName";
        public const string ArgumentsKey = "Arguments";
        public const string IdKey = "Id";
        public const string DisplayNameKey = "DisplayName";

        /// <summary>
        /// Resource acts as container for the external file
        /// </summary>
        [DataMember]
        public ResourceDataObject Resource
        {
            get { return (ResourceDataObject)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Description
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        #region ISubProgramOrMonitorWall Members

        public Dictionary<string, string> InterpretResourceData
        {
            get
            {
                // Returns null when there is no resource or no data, so callers must handle a null
                // dictionary.
                if (Resource == null)
                    return null;
                if (Resource.Data == null)
                    return null;
                string resourceText = Encoding.UTF8.GetString(Resource.Data);
                string[] parts = resourceText.Split(new[] { Separator }, 2);
                // Only the path has its environment variables expanded. For example,
                // "%WINDIR%\notepad.exe|a.txt" gives the expanded notepad path and the arguments
                // "a.txt", while text without '|' gives an empty argument string.
                string path = Environment.ExpandEnvironmentVariables(parts[0]);
                string args = string.Empty;
                if (parts.Length > 1)
                    args = parts[1];

                Dictionary<string, string> result = new Dictionary<string, string>() 
				{
					{FileNameKey, path},
					{ArgumentsKey, args},
					{IdKey, Id.ToString()},
					{DisplayNameKey, DisplayName}
				};
                return result;
            }
        }

        public bool IsMonitorWall
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the path part without environment-variable expansion. A null rawData makes
        /// Encoding.GetString throw ArgumentNullException.
        /// </summary>
        public static string SubProgramPath(byte[] rawData)
        {
            string lstr = Encoding.UTF8.GetString(rawData);
            string[] parts = lstr.Split(new[] { Separator }, 2);
            if (parts.Length == 0)
            {
                return null;
            }
            else
            {
                return parts[0];
            }
        }

        /// <summary>
        /// Unlike InterpretResourceData, this returns null rather than an empty string when the
        /// data holds no separator.
        /// </summary>
        public static string SubProgramArguments(byte[] rawData)
        {
            string lstr = Encoding.UTF8.GetString(rawData);
            string[] parts = lstr.Split(new[] { Separator }, 2);
            if (parts.Length > 1)
            {
                return parts[1];
            }
            return null;
        }

        public static byte[] PrepareResourceForSave(string[] parameters)
        {
            // Example: {"tool.exe", "-v"} becomes the UTF-8 bytes of "tool.exe|-v". A third
            // element would end up inside the arguments when read back, because readers split only
            // once.
            string res = string.Join(Separator.ToString(), parameters);
            return Encoding.UTF8.GetBytes(res);
        }

        public InstanceId InstanceId
        {
            get { return new InstanceId(Id, ServerId); }
        }
        #endregion
    }

    /// <summary>
    /// IDataPackage implementation, under governance of VMS DataKernel
    /// VMS ... Video Management System
    /// 
    /// The DataPackage stores permanent data or information about a subject - in this case SubPrograms
    /// </summary>
    [DataPackage(MajorVersion = 6, MinorVersion = 0)]
    public class SubProgramLauncherPackage : IDataPackage
    {

        #region IDataPackage Members

        /// <summary>
        /// All MonitorWall instances are stored in a root instance
        /// Creation of such root instance
        /// </summary>
        /// <param name="broker"></param>
        public void Install(ObjectBroker broker)
        {
            // existes data irstance?
            if (!broker[typeof(MonitorWallRootDataObject)].Exists())
            {
                // The root is created only when none exists, so repeated installs leave a single
                // root.
                MonitorWallRootDataObject root = new MonitorWallRootDataObject();
                broker.Add(root);
            }
        }

        /// <summary>
        /// upgrade from older Release versions
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="majorVersion"></param>
        /// <returns></returns>
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Each branch migrates stored data for one target major version and returns true; any
            // version without a branch returns false.
            if (majorVersion == 2)
            {
                foreach (SubProgramLauncherDataObject subprog in helper.Broker[typeof(SubProgramLauncherDataObject)])
                {
                    if (subprog.Resource != null && subprog.Resource.Data != null)
                    {
                        string resourceInfo = Encoding.UTF8.GetString(subprog.Resource.Data);
                        // This data separated path and arguments with ';'. Splitting once and
                        // rejoining with '|' turns "a.exe;-x;y" into "a.exe|-x;y", so later
                        // semicolons stay in the arguments.
                        string[] parts = resourceInfo.Split(new[] { ';' }, 2);
                        //  set correct data
                        subprog.Resource.Data = SubProgramLauncherDataObject.PrepareResourceForSave(parts);
                    }
                }
                return true;
            }

            if (majorVersion == 3)
            {
                foreach (Resources.SubProgramLauncherResourceDataObject resource in helper.Broker[typeof(Resources.SubProgramLauncherResourceDataObject)])
                {
                    if (resource.Data != null && resource.Data.Length > 0)
                    {
                        // Copies the path part into FileName; resources with null or empty data
                        // are left unchanged.
                        resource.FileName = SubProgramLauncherDataObject.SubProgramPath(resource.Data);
                    }
                }
                return true;
            }

            if (majorVersion == 4)
            {
                // Reuses the first existing root or creates one, then adds every stored monitor
                // wall to its MonitorWalls collection.
                MonitorWallRootDataObject mw = helper.Broker[typeof(MonitorWallRootDataObject)].GetFirst() as MonitorWallRootDataObject;
                if (mw == null)
                {
                    mw = new MonitorWallRootDataObject();
                    helper.Broker.Add(mw);
                }
                foreach (MonitorWallDataObject monitorWall in helper.Broker[typeof(MonitorWallDataObject)])
                {
                    mw.MonitorWalls.Add(monitorWall);
                }
                return true;
            }

            if (majorVersion == 5)
            {
                foreach (MonitorWallDataObject monitorWall in helper.Broker[typeof(MonitorWallDataObject)])
                {
                    var decoder = monitorWall.Decoder;
                    if (decoder != null)
                    {
                        // Picks the first channel with monitor number 1. If none matches,
                        // DecoderChannel stays as it was, but Decoder is cleared either way.
                        foreach (VideoSDKDecoderChannelDataObject channel in decoder.DecoderChannels)
                        {
                            if (channel.MonitorNumber == 1)
                            {
                                monitorWall.DecoderChannel = channel;
                                break;
                            }
                        }
                        monitorWall.Decoder = null;
                    }
                }
                return true;
            }

            if (majorVersion == 6)
            {
                // Removes every monitor wall first and then every root, leaving no monitor wall
                // data after this step.
                foreach (object o in helper.Broker[typeof(MonitorWallDataObject)])
                {
                    helper.Broker.Remove(o);
                }

                
                foreach (object o in helper.Broker[typeof(MonitorWallRootDataObject)])
                {
                    helper.Broker.Remove(o);
                }
                return true;
            }

            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Branch reintegration is not supported: resultingVersion is set to -1 and false is
            // returned.
            resultingVersion = -1;
            return false;
        }
        #endregion
    }
}
