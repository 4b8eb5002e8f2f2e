/*
 * Describes one entry of the recovery exception list as a configuration element whose key and type
 * attributes are both marked as keys.
 */
using System;
using System.Configuration;

namespace Ixdalin.Vms.Core.ServiceWiring.Configuration
{
    internal class ExceptionType : ConfigurationElement
    {
        private const string type = "type";
        private const string key = "key";

        /// <summary>
        /// With no argument the type starts as "System.Exception", the full name of the base
        /// exception class.
        /// </summary>
        public ExceptionType() : this(typeof(Exception).FullName)
        { }

        public ExceptionType(string exceptionType)
        {
            this[type] = exceptionType;
        }

        [ConfigurationProperty(key, IsKey = true)]
        public string Key
        {
            get { return (string)this[key]; }
            set { this[key] = value; }
        }

        [ConfigurationProperty(type, IsKey = true)]
        public string Type
        {
            get { return (string)this[type]; }
            set { this[type] = value; }
        }
    }
}
