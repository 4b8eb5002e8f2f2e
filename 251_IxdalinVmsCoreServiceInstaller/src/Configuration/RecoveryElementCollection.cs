namespace Ixdalin.Vms.Core.ServiceInstaller.Configuration
{
    using System.Configuration;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The actions of the recovery section, in the order the service control manager applies them
    /// (first, second, later failures); the same action may appear more than once.
    /// </summary>
    public class RecoveryElementCollection : ConfigurationElementCollection
    {
        public void Add(RecoveryElement element)
        {
            this.BaseAdd(element);
        }

        protected override bool ThrowOnDuplicate
        {
            get { return false; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new RecoveryElement();
        }

        /// <summary>
        /// Each element is its own key, so equal actions do not replace each other.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return new ElementKey(element);
        }

        private sealed class ElementKey
        {
            private readonly ConfigurationElement element;

            public ElementKey(ConfigurationElement element)
            {
                this.element = element;
            }

            public override bool Equals(object obj)
            {
                var other = obj as ElementKey;
                return other != null && ReferenceEquals(other.element, this.element);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(this.element);
            }
        }
    }
}
