/*
 * Picks an icon for each kind of event-tree node by trying the tag against the node types in turn
 * and returning the first match's image, or null when nothing matches. Device and root nodes are
 * looked up by type in the default tree image map. Device category nodes get their image from the
 * DeviceCategory attribute on the device type, and the result is cached per type under a lock.
 * Every image is a static field loaded once and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Core
{
    public class EventTreeImageProvider : ImageProvider
    {
        /// <summary>
        /// Shared by all instances; Image indexes it with a type, either the device node's stated
        /// type or a root node's runtime data object type.
        /// </summary>
        private static readonly ObjectRepository.Toolkit.HierarchicalType2SingleImageMap standardImages =
            ImageProviderFactory.CreateDefaultTreeImageProvider();

        private static readonly Image stateValueImage = GetBitmap("State_24");
        private static readonly Image stateEventImage = GetBitmap("Transition_24");
        private static readonly Image eventImage = GetBitmap("Event_24");
        private static readonly Image miscDevicesImage = GetBitmap("MiscDevices_24");

        /// <summary>
        /// Static and changed lazily by GetDeviceCategoryImage, so every read and write happens
        /// inside a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<Type, Image> deviceTypeToImage = new Dictionary<Type, Image>();

        /// <summary>
        /// Returns an image corresponding to the given tag (and its state). The tag is the same we used to associated an image with it, 
        /// e.g a class type or DataObject with an operation state.
        /// The image is a structural tree node image, usually 16x16 pixels.
        /// </summary>
        /// <param name="tag">The data that was associated with the control before, could be a CDO or some other object.</param>
        /// <returns>Returns an image or null if there is no image for that object/state combination</returns>
        public virtual Image Image(object tag)
        {
            // Each check uses an as-cast and returns at once, so a tag matching several node types
            // gets the image of the first check in this order.
            var stateValueNode = tag as StateValueNode;
            if (stateValueNode != null)
            {
                return stateValueImage;
            }

            var stateEventNode = tag as StateEventNode;
            if (stateEventNode != null)
            {
                return stateEventImage;
            }

            var eventNode = tag as EventNode;
            if (eventNode != null)
            {
                return eventImage;
            }

            var deviceNode = tag as DeviceNode;
            if (deviceNode != null)
            {
                // A DeviceNode supplies a Type rather than an instance, so that type is used
                // directly as the map key.
                return standardImages[deviceNode.DataObjectType];
            }

            var rootNode = tag as RootNode;
            if (rootNode != null)
            {
                // DataObject must be non-null here, because its runtime type is read with GetType
                // to choose the image.
                return standardImages[rootNode.DataObject.GetType()];
            }

            var deviceCategoryNode = tag as DeviceCategoryNode;
            if (deviceCategoryNode != null)
            {
                return GetDeviceCategoryImage(deviceCategoryNode.DeviceType);
            }

            // Any other tag, including null, yields null.
            return null;
        }

        private static Image GetDeviceCategoryImage(Type deviceType)
        {
            // Holding the lock across both the lookup and the Add keeps two threads from missing
            // together and adding the same key twice, which would make the second Add throw.
            lock (deviceTypeToImage)
            {
                Image result;

                // --- Try to query the image from cache ---
                if (deviceTypeToImage.TryGetValue(deviceType, out result))
                {
                    return result;
                }

                // Reads the attribute through reflection; for a type without it the result is null
                // and the generic misc-devices image is used.
                var categoryAttribute = deviceType.GetCustomAttribute<DeviceCategory>();
                if (categoryAttribute != null)
                {
                    result = GetCategoryBitmap(categoryAttribute.CategoryId);
                }
                else
                {
                    // --- Deal with unspecialized DeviceNode objects ---
                    // (e.g. type must not be IDevice necessarily)
                    result = miscDevicesImage;
                }

                // The fallback is cached as well, so a type without the attribute is reflected on
                // only once.
                deviceTypeToImage.Add(deviceType, result);
                return result;
            }
        }

        /// <summary>
        /// True returns the transition image and false the plain event image, the same instances
        /// the node checks in Image return.
        /// </summary>
        public static Image GetEventImage(bool stateEvent)
        {
            return stateEvent ? stateEventImage : eventImage;
        }

        /// <summary>
        /// Compares ids by exact, case-sensitive equality; an unknown or null id reaches the
        /// misc-devices default. Every call asks the factory again, while GetDeviceCategoryImage
        /// caches the result per type.
        /// </summary>
        public static Bitmap GetCategoryBitmap(string categoryName)
        {
            if (categoryName == "IdVcsCategory")
            {
                return GetBitmap("VCSBox_24");
            }
            if (categoryName == "IdVrmCategory")
            {
                return GetBitmap("VRMNode_24");
            }
            if (categoryName == "IdNvrCategory")
            {
                return GetBitmap("ServerNVR_24");
            }
            if (categoryName == "IdDiBosCategory")
            {
                return GetBitmap("Dibos_24");
            }
            if (categoryName == "IdDvrCategory")
            {
                return GetBitmap("Dvr_24");
            }
            if (categoryName == "IdIntrusionPanelCategory")
            {
                return GetBitmap("IntrusionPanel_24");
            }
            if (categoryName == "IdAtmPosCategory")
            {
                return GetBitmap("PosATMMainNode_24");
            }
            if (categoryName == "IdSystemCategory")
            {
                return GetBitmap("SystemDevices_24");
            }
            if (categoryName == "IdAllegiantCategory")
            {
                return GetBitmap("Allegiant_24");
            }
            if (categoryName == "IdFcrCategory")
            {
                return GetBitmap("FcrNode_24");
            }
            if (categoryName == "IdOnvifEncodersCategory")
            {
                return GetBitmap("OnvifEncoder_24");
            }
            if (categoryName == "IdRtspJpegCategory")
            {
                return GetBitmap("StreamingGateway_24");
            }
            if (categoryName == "IdAccessSystemCategory")
            {
                return GetBitmap("AccessControlSystemNode_24");
            }
            if (categoryName == "IdVideoAnalyticsCategory")
            {
                return GetBitmap("VideoAnalysisNode_24");
            }

            // Default
            return GetBitmap("MiscDevices_24");
        }

        /// <summary>
        /// Delegates to the shared factory so that all icons are resolved by name in one place.
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            return ImageProviderFactory.GetBitmap(name);
        }
    }
}
