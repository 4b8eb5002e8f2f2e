/*
 * Defines the configuration schema for service recovery settings read through
 * System.Configuration. RecoverySection requires a params element, which carries the failure-count
 * reset period, run command and reboot message. It also requires an actions collection whose add
 * entries are RecoveryElements, each holding an action type and a delay. RecoveryAdderFactory
 * turns these elements into RecoveryAction objects and a RecoveryAdder.
 */
namespace Ixdalin.Vms.Core.ServiceInstaller.Configuration
{
    using System;
    using System.Configuration;

    /// <summary>
    /// All three attributes are optional; the validators reject the listed characters in the
    /// strings and negative reset periods when the values are set.
    /// </summary>
    public class ParamsElement : ConfigurationElement
    {
        private const string failureRunCommand = "failureRunCommand";
        private const string failureCountResetSeconds = "failureCountResetSeconds";
        private const string failureRebootMessage = "failureRebootMessage";

        /// <summary>
        /// Any value containing one of the listed characters fails validation.
        /// </summary>
        [ConfigurationProperty(failureRunCommand, IsRequired = false)]
        [StringValidator(InvalidCharacters = "!@#$%^&*(){}")]
        public String FailureRunCommand
        {
            get { return (String)base[failureRunCommand]; }
            set { base[failureRunCommand] = value; }
        }

        /// <summary>
        /// Passed through unchanged as the reset period of the failure actions given to the service
        /// manager.
        /// </summary>
        [ConfigurationProperty(failureCountResetSeconds, IsRequired = false)]
        [IntegerValidator(MinValue = 0)]
        public int FailureCountResetSeconds
        {
            get { return (int)base[failureCountResetSeconds]; }
            set { base[failureCountResetSeconds] = value; }
        }
        [ConfigurationProperty(failureRebootMessage, IsRequired = false)]
        [StringValidator(InvalidCharacters = "@#$%^&{}")]
        public String FailureRebootMessage
        {
            get { return (String)base[failureRebootMessage]; }
            set { base[failureRebootMessage] = value; }
        }
    }

    public class RecoverySection : ConfigurationSection
    {
        private const string param = "params";
        private const string actions = "actions";

        [ConfigurationProperty(param, IsRequired = true)]
        public ParamsElement Params
        {
            get { return (ParamsElement)base[param]; }
            set { base[param] = value; }
        }

        /// <summary>
        /// Entries are written as add, clear and remove elements; the factory enumerates the
        /// resulting items as RecoveryElement instances.
        /// </summary>
        [ConfigurationProperty(actions, IsRequired = true)]
        [ConfigurationCollection(typeof(RecoveryElementCollection),
            AddItemName = "add",
            ClearItemsName = "clear",
            RemoveItemName = "remove")]
        public RecoveryElementCollection Actions
        {
            get
            {
                RecoveryElementCollection fecurCol =
                    (RecoveryElementCollection)base[actions];

                return fecurCol;
            }
        }
    }

    public class RecoveryElement : ConfigurationElement
    {
        private const string type = "type";
        private const string delayMilliseconds = "delayMilliseconds";
        /// <summary>
        /// A new element starts with the type None.
        /// </summary>
        public RecoveryElement() : this(RecoveryActionType.None)
        {

        }

        /// <summary>
        /// Stores the text as given; it is only checked when Type is read, where Enum.Parse throws
        /// for a name that is not a RecoveryActionType member.
        /// </summary>
        public RecoveryElement(string tp)
        {
            this[type] = tp;
        }

        public RecoveryElement(RecoveryActionType type)
        {
            this.SetType(type);
        }

        [ConfigurationProperty(type, DefaultValue = RecoveryActionType.None)]
        public RecoveryActionType Type
        {
            get
            {
                // The stored value may be a string (from SetType, the string constructor or the
                // file) or an enum (from the setter); ToString followed by Enum.Parse handles
                // both, so "Restart" and RecoveryActionType.Restart both read back as Restart.
                return (RecoveryActionType)Enum.Parse(typeof(RecoveryActionType), this[type].ToString());
            }
            set
            {
                this[type] = value;
            }
        }

        [ConfigurationProperty(delayMilliseconds)]
        [IntegerValidator(MinValue = 0)]
        public int DelayMilliseconds
        {
            get { return (int)this[delayMilliseconds]; }
            set { this[delayMilliseconds] = value; }
        }

        /// <summary>
        /// Stores the enum as its name, the same text form a configuration file would hold.
        /// </summary>
        private void SetType(RecoveryActionType tp)
        {
            this[type] = Enum.GetName(typeof(RecoveryActionType),tp);
        }
    }
}
