/*
 * Maps the recovery section: an action name, a matching mode and a list of exception type names,
 * all read and written through the base indexer by attribute name.
 */
using System.Configuration;

namespace Ixdalin.Vms.Core.ServiceWiring.Configuration
{
    internal class RecoverySection : ConfigurationSection
    {
        private const string exceptions = "exceptions";
        private const string action = "action";
        private const string type = "type";

        [ConfigurationProperty(action)]
        public string Action
        {
            get => (string)this[action];
            set => this[action] = value;
        }

        /// <summary>
        /// The value "type" makes the factory match by type hierarchy; any other value matches by
        /// exact full name.
        /// </summary>
        [ConfigurationProperty(type)]
        public string Type
        {
            get => (string)this[type];
            set => this[type] = value;
        }

        [ConfigurationProperty(exceptions)]
        [ConfigurationCollection(typeof(ExceptionTypeCollection), AddItemName = "add",
            ClearItemsName = "clear", RemoveItemName = "remove")]
        public ExceptionTypeCollection Exceptions
        {
            get => (ExceptionTypeCollection)this[exceptions];
        }
    }
}
