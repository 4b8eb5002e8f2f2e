/*
 * Holds one configuration label record: the label text, its merge baseline, and who set it, when,
 * on which machine and under which product version. Each persisted value lives in the DataObject
 * value store behind its accessor, and only Version is a plain field. The internal constructor
 * stamps a system label straight away. Set can restamp the label later and keeps the stored
 * baseline when none is given.
 */
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(CorePackage), SecurityCheck = Secured.None)]
    public class ConfigLabel : DataObject
    {
        /// <summary>
        /// Stays -1 unless the copying constructor supplies a version. It is not a DataMember, so
        /// it lives only on this instance.
        /// </summary>
        private ElementVersion version = (ElementVersion)(-1);

        internal ConfigLabel()
        {
            // Stamps user SYSTEM and label Initial. The null baseline leaves BaseLine unset, which
            // is why InstallVersionMetadata assigns it afterwards.
            this.Set("SYSTEM", "Initial", null);
        }

        public ConfigLabel(ConfigLabel label, ElementVersion version)
        {
            // Copies the stored member values of label into this object, then records which
            // element version the copy stands for.
            ValueCopy(label, this);
            this.version = version;
        }


        public ElementVersion Version
        {
            get { return version; }
        }


        [DataMember]
        public string Label
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }


        [DataMember]
        public ConfigMergeInfo BaseLine
        {
            get { return (ConfigMergeInfo)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }


        [DataMember]
        public DateTime TimeStamp
        {
            get { return (DateTime)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [DataMember]
        public string User
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [DataMember]
        public string Machine
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }

        [DataMember]
        public string ProductVersion
        {
            get { return (string)base[ValueAccessor.CurrentMethodInfo]; }
            set { base[ValueAccessor.CurrentMethodInfo] = value; }
        }


        public void Set(string user, string label, ConfigMergeInfo baseLine)
        {
            Label = label;
            User = user;
            // Local wall-clock time of the call, not UTC.
            TimeStamp = DateTime.Now;
            Machine = Environment.MachineName;

            // A null baseLine keeps whatever baseline is already stored.
            if (baseLine != null)
            {
                BaseLine = baseLine;
            }

            // Taken from the assembly that contains this class and formatted by Version.ToString.
            ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
