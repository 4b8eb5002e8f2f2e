/*
 * Abstract tree node wrapping a linked object and a toolkit registry, both required at
 * construction. Subclasses supply the caption, children, image, menu and label-edit permission,
 * typically by asking the registry for a provider through Toolkit<T>. Equality and hash code are
 * taken from the linked object, so two nodes of the same concrete type around equal objects
 * compare equal.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal abstract class BaseStructureNode
    {
        private readonly object linkedObject;
        private readonly UserGroupToolkitRegistry toolkitRegistry;

        internal BaseStructureNode(object linkedObject, UserGroupToolkitRegistry toolkitRegistry)
        {
            // Both arguments are required because equality, hashing and every toolkit lookup
            // dereference them without further checks.
            if (linkedObject == null)
            {
                throw new ArgumentNullException("linkedObject");
            }
            if (toolkitRegistry == null)
            {
                throw new ArgumentNullException("toolkitRegistry");
            }

            this.linkedObject = linkedObject;
            this.toolkitRegistry = toolkitRegistry;
        }

        protected internal abstract string Caption { get; }

        protected internal abstract IEnumerable Children();

        protected internal abstract Image Image { get; }

        protected internal abstract Menu Menu { get; }

        protected internal abstract bool AllowLabelEdit { get; }

        public override int GetHashCode()
        {
            return linkedObject.GetHashCode();
        }

        protected bool Equals(BaseStructureNode other)
        {
            return linkedObject.Equals(other.linkedObject);
        }

        /// <summary>
        /// The exact runtime type must match, so nodes of two different subclasses wrapping the
        /// same object are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((BaseStructureNode)obj);
        }

        internal object LinkedObject
        {
            get { return linkedObject; }
        }

        /// <summary>
        /// Provider lookup is delegated entirely to the registry given at construction.
        /// </summary>
        internal T Toolkit<T>()
        {
            return toolkitRegistry.Toolkit<T>();
        }
    }
}
