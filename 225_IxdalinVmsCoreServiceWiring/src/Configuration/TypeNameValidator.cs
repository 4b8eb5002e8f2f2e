/*
 * Validates string configuration values as names of loadable types, plus an attribute that creates
 * the validator.
 */
using System;
using System.Configuration;

namespace Ixdalin.Vms.Core.ServiceWiring.Configuration
{
    internal class TypeNameValidator : ConfigurationValidatorBase
    {
        public override bool CanValidate(Type type)
        {
            base.CanValidate(type);
            return type.Equals(typeof(string));
        }

        public override void Validate(object value)
        {
            // Lookup ignores case and throws when the name does not resolve, which rejects the
            // value.
            Type.GetType(value.ToString(), true, true);
        }
    }

    internal class TypeNameValidatorAttribute : ConfigurationValidatorAttribute
    {
        public override ConfigurationValidatorBase ValidatorInstance
        {
            get { return new TypeNameValidator(); }
        }
    }
}
