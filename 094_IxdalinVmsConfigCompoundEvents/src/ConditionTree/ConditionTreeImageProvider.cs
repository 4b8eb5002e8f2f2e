/*
 * Chooses the tree icon for each node kind: fixed resource images for the event, condition and
 * operator nodes, and for object leaves the default tree image registered for the object's data
 * object type. Unknown tags get no image.
 */
using System.Drawing;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.CompoundEvents.Model;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;
using ObjectRepository.Toolkit;

namespace Ixdalin.Vms.Config.CompoundEvents.ConditionTree
{
    internal class ConditionTreeImageProvider : ImageProvider
    {
        private HierarchicalType2SingleImageMap standardImages =
            ImageProviderFactory.CreateDefaultTreeImageProvider();

        /// <summary>
        /// Static, so the images are loaded lazily on first use and shared by every provider
        /// instance; the event and operator nodes use the same resource.
        /// </summary>
        private static Image compoundEventImage;
        private static Image compoundEventConditionImage;
        private static Image objectOperationTreeNodeImage;

        public Image Image(object tag)
        {
            if (tag is CompoundEvent)
            {
                if (compoundEventImage == null)
                {
                    compoundEventImage = Resource.CombineEvents_24;
                }

                return compoundEventImage;
            }

            if (tag is CompoundEventCondition)
            {
                if (compoundEventConditionImage == null)
                {
                    compoundEventConditionImage = Resource.State_24;
                }

                return compoundEventConditionImage;
            }

            if (tag is ObjectOperationTreeNode)
            {
                if (objectOperationTreeNodeImage == null)
                {
                    objectOperationTreeNodeImage = Resource.CombineEvents_24;
                }

                return objectOperationTreeNodeImage;
            }

            if (tag is CompoundEventObjectTag)
            {
                var coi = ((CompoundEventObjectTag)tag).EventObject;
                return standardImages[coi.DataObjectType];
            }

            // Null means no icon for tags outside the four node kinds.
            return null;
        }
    }
}
