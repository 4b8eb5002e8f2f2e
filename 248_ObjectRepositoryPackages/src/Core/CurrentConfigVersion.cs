/*
 * Holds the configuration version currently in force, together with who set it, from which machine
 * and when. It also records whether a restart is forced and keeps an activation GUID. Members are
 * stored through the DataObject base indexer, keyed by the running accessor's MethodInfo. The
 * three Set variants and Init write the same user, version, time and machine fields. They differ
 * only in how they treat ForceRestart and ActivationId.
 */
namespace ObjectRepository.Packages.Core
{
    using System;
    using System.Reflection;
    using ObjectRepository;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Types;
    using ObjectRepository.Packages;

    [DataClass(typeof(CorePackage), SecurityCheck = Secured.None)]
    public class CurrentConfigVersion : DataObject
    {
        /// <summary>
        /// A new object starts at version 1 for user "SYSTEM", with ForceRestart false and a fresh
        /// ActivationId.
        /// </summary>
        internal CurrentConfigVersion()
        {
            Init("SYSTEM", (ElementVersion)1);
        }

        private void Init(String user, ElementVersion version)
        {
            this.User = user;
            this.Version = version;
            this.TimeStamp = DateTime.Now;
            this.Machine = Environment.MachineName;
            this.ForceRestart = false;
            this.ActivationId = Guid.NewGuid();
        }

        [DataMember]
        public ElementVersion Version
        {
            get { return (ElementVersion)(int)this[MethodInfo.GetCurrentMethod()]; }
            // Stored as the plain int behind the enum and cast back on read.
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Has no stored member of its own; it returns Version as an int, so version 1 reads as 1.
        /// </summary>
        public int VersionNumber
        {
            get { return (int)Version; }
        }

        [DataMember]
        public DateTime TimeStamp
        {
            get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public String User
        {
            get { return (String)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public String Machine
        {
            get { return (String)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Boolean ForceRestart
        {
            get { return (Boolean)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Guid ActivationId
        {
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Every call draws a new ActivationId, so two calls with identical arguments still leave
        /// different activation ids.
        /// </summary>
        public void Set(String user, ElementVersion version, Boolean forceRestart)
        {
            this.User = user;
            this.Version = version;
            this.TimeStamp = DateTime.Now;
            this.Machine = Environment.MachineName;
            this.ForceRestart = forceRestart;
            this.ActivationId = Guid.NewGuid();
        }

        /// <summary>
        /// Unlike the three-argument overload, this one leaves ForceRestart as it was, but it still
        /// draws a new ActivationId.
        /// </summary>
        public void Set(String user, ElementVersion version)
        {
            this.User = user;
            this.Version = version;
            this.TimeStamp = DateTime.Now;
            this.Machine = Environment.MachineName;
            this.ActivationId = Guid.NewGuid();
        }

        /// <summary>
        /// Never touches ForceRestart. Passing true keeps the previous ActivationId while the user,
        /// version, time and machine change; passing false replaces it, just as Set does.
        /// </summary>
        public void SetPreserveActivationId(String user, ElementVersion version, Boolean preserveActivationId)
        {
            this.User = user;
            this.Version = version;
            this.TimeStamp = DateTime.Now;
            this.Machine = Environment.MachineName;
            if (!preserveActivationId)
            {
                this.ActivationId = Guid.NewGuid();
            }
        }
    }
}
