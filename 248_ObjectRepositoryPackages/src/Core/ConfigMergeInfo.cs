/*
 * Records one configuration merge: who merged, on which machine, from which source, when, and up
 * to which element version. It also names the earlier merge record this one builds on. Values go
 * through the DataObject base indexer, keyed by the running accessor's MethodInfo. The public
 * constructor fills all six members in one call.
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
    public class ConfigMergeInfo : DataObject
    {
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
        public String Source
        {
            get { return (String)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public DateTime TimeStamp
        {
            get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public ElementVersion LatestVersion
        {
            // ElementVersion is stored as its int value, and the getter turns the stored int back
            // into the enum.
            get { return (ElementVersion)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public ConfigMergeInfo BaseLine
        {
            // The stored value is cast first to DataObject and then to ConfigMergeInfo, so it must
            // hold a ConfigMergeInfo for the read to succeed.
            get { return (ConfigMergeInfo)(DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Leaves every member unset; only the public constructor fills them.
        /// </summary>
        protected ConfigMergeInfo() 
        {
        }

        /// <summary>
        /// TimeStamp and Machine come from this computer at the time of the call, not from the
        /// caller.
        /// </summary>
        public ConfigMergeInfo(String user, ElementVersion latestVersion, String source, ConfigMergeInfo baseLine)
        {
            this.Source = source;
            this.User = user;
            this.TimeStamp = DateTime.Now;
            this.Machine = Environment.MachineName;
            this.LatestVersion = latestVersion;
            // With no baseLine the record points at itself, so BaseLine is never null here. For
            // example, a first merge A gets A.BaseLine == A, and a later merge B built with A gets
            // B.BaseLine == A.
            if (baseLine != null)
            {
                this.BaseLine = baseLine;
            }
            else
            {
                this.BaseLine = this;
            }
        }
    }
}
