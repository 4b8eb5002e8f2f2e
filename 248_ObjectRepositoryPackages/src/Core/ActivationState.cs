/*
 * Keeps a stored record of whether activation is required, and of who last changed that, from
 * which machine and when. Each data member is read and written through the DataObject base
 * indexer, keyed by the running accessor's own MethodInfo. On read, the value is cast back to the
 * property type. Update is the method that writes the record as a whole.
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

    [DataClass(typeof(CorePackage))]
    public class ActivationState : DataObject
    {
        [DataMember]
        public bool RequireActivation
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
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
        public DateTime TimeStamp
        {
            get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool ConfigImportedButNotYetActivated
        { 
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Takes the user and the flag from the caller, but fills in the local DateTime.Now and
        /// this computer's name itself. ConfigImportedButNotYetActivated is left as it was and has
        /// to be set on its own.
        /// </summary>
        public void Update(String user, bool requireActivation)
        {
            this.RequireActivation = requireActivation;
            this.User = user;
            this.TimeStamp = DateTime.Now;
            this.Machine = Environment.MachineName;
        }
    }
}
