using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Media;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Diagnostics;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Toolkit;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Basic image provider, does not change of state of image. See StateImageProvider for a provider
    /// supporting state changes.
    /// </summary>
    public class BasicImageProvider : IStateImageProvider, ImageProvider
    {
        /// <summary>
        /// The logger is keyed on the interface type rather than this class, so its output appears
        /// under the IStateImageProvider logger name.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IStateImageProvider));
        /// <summary>
        /// Records how many milliseconds each Image lookup takes; it is fed in the finally block of
        /// the full Image overload, so failed lookups are counted too.
        /// </summary>
        private readonly Tally imageTally = new Tally("BasicImageProvider->Image");
        private readonly TimeCounter imageTimeCounter = new TimeCounter();
        /// <summary>
        /// Keyed by the identifier string built in Image, such as "Map$MapCameraUp$" followed by
        /// the type name. Two tags with the same control type, special case and concrete type share
        /// one cached clone. Nothing is ever evicted.
        /// </summary>
        private readonly IDictionary<string, Image> imageCache = new Dictionary<string, Image>();
        /// <summary>
        /// Keyed by the same identifier strings as imageCache, so a converted ImageSource is reused
        /// for every tag that resolved to the same identifier.
        /// </summary>
        private readonly IDictionary<string, ImageSource> imageSourceCache = new Dictionary<string, ImageSource>();

        /// <summary>
        /// Two-level table: control type, then state name, then a map from type to image. Every
        /// control type used by Image must hold a "BasicImage" entry, or the indexer lookup throws.
        /// </summary>
        private readonly IDictionary<ImageTypes, IDictionary<string, HierarchicalType2SingleImageMap>> control2ImageTable =
            new Dictionary<ImageTypes, IDictionary<string, HierarchicalType2SingleImageMap>>();

        /// <summary>
        /// Every map created through CreateHierachicalType2SingleImageMap is seeded with this image
        /// for DataObject, so subtypes with no image of their own fall back to it.
        /// </summary>
        private readonly Image defaultImage = GetBitmap("StateUnknownDevice_24");

        /// <summary>
        /// Constructor
        /// </summary>
        public BasicImageProvider()
        {
            // These calls must run before RegisterMapOverlayImages.
            // AddHierarchicalType2SingleImageMap uses Dictionary.Add on the control type and would
            // throw if AddImage had already created that control type's entry.
            AddHierarchicalType2SingleImageMap(ImageTypes.StructuralTree, "BasicImage", ImageProviderFactory.CreateDefaultTreeImageProvider());
            AddHierarchicalType2SingleImageMap(ImageTypes.Cameo, "BasicImage", ImageProviderFactory.CreateDefaultCameoToolbarImageProvider());
            AddHierarchicalType2SingleImageMap(ImageTypes.Map, "BasicImage", ImageProviderFactory.CreateDefaultMapImageProvider());
            AddHierarchicalType2SingleImageMap(ImageTypes.Monitor, "BasicImage", ImageProviderFactory.CreateDefaultDecoderListImageProvider());

            RegisterMapOverlayImages();
        }
        
 
        /// <summary>
        /// Adds state-named maps under ImageTypes.Map. The names "MapCamera*", "SpecialImageDome"
        /// and "SpecialImagePanoramic" must match the keys Image looks up, and a missing key throws
        /// KeyNotFoundException there.
        /// </summary>
        private void RegisterMapOverlayImages()
        {
            // SPECIAL STATES
            AddImage(ImageTypes.Map, "System.Object:Audio:Available", typeof(CameraDataObject), GetBitmap("StateAudio_24"));
            
            // VCS CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(VcsCameraDataObject), GetBitmap("CameraLeft_48"));
            // Each direction key gets its own map on first use, seeded with the default image.
            // Camera types not registered under a key fall back to that default through the
            // hierarchical lookup.
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(VcsCameraDataObject), GetBitmap("CameraUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(VcsCameraDataObject), GetBitmap("CameraUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(VcsCameraDataObject), GetBitmap("CameraUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(VcsCameraDataObject), GetBitmap("CameraRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(VcsCameraDataObject), GetBitmap("CameraDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(VcsCameraDataObject), GetBitmap("CameraDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(VcsCameraDataObject), GetBitmap("CameraDownLeft_48"));

            // ANY CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(AnyCameraDataObject), GetBitmap("CameraLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(AnyCameraDataObject), GetBitmap("CameraUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(AnyCameraDataObject), GetBitmap("CameraUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(AnyCameraDataObject), GetBitmap("CameraUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(AnyCameraDataObject), GetBitmap("CameraRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(AnyCameraDataObject), GetBitmap("CameraDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(AnyCameraDataObject), GetBitmap("CameraDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(AnyCameraDataObject), GetBitmap("CameraDownLeft_48"));

            // ALLEGIANT CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(AllegiantCameraDataObject), GetBitmap("CameraMatrixDownLeft_48"));

            // DIBOS CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(DiBosCameraDataObject), GetBitmap("CameraDibosDownLeft_48"));

            // DVR CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(DvrCameraDataObject), GetBitmap("CameraDivarLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(DvrCameraDataObject), GetBitmap("CameraDivarUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(DvrCameraDataObject), GetBitmap("CameraDivarUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(DvrCameraDataObject), GetBitmap("CameraDivarUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(DvrCameraDataObject), GetBitmap("CameraDivarRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(DvrCameraDataObject), GetBitmap("CameraDivarDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(DvrCameraDataObject), GetBitmap("CameraDivarDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(DvrCameraDataObject), GetBitmap("CameraDivarDownLeft_48"));

            // ONVIF CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(OnvifCameraDataObject), GetBitmap("CameraOnvifDownLeft_48"));

            // NVR CAMERAS
            AddImage(ImageTypes.Map, "MapCameraLeft", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUpLeft", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayUpLeft_48"));
            AddImage(ImageTypes.Map, "MapCameraUp", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayUp_48"));
            AddImage(ImageTypes.Map, "MapCameraUpRight", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayUpRight_48"));
            AddImage(ImageTypes.Map, "MapCameraRight", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDownRight", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayDownRight_48"));
            AddImage(ImageTypes.Map, "MapCameraDown", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayDown_48"));
            AddImage(ImageTypes.Map, "MapCameraDownLeft", typeof(StreamingGatewayChannelDataObject), GetBitmap("CameraStreamingGatewayDownLeft_48"));

            // SPECIAL IMAGES

            // ALL CAMERAS - DOME
            AddImage(ImageTypes.Map, "SpecialImageDome", typeof(VcsCameraDataObject), GetBitmap("Dome_48"));
            // Only these six camera types have a dome icon; any other dome CameraDataObject
            // resolves through its base types, ending at the default DataObject image.
            AddImage(ImageTypes.Map, "SpecialImageDome", typeof(DiBosCameraDataObject), GetBitmap("DomeDibos_48"));
            AddImage(ImageTypes.Map, "SpecialImageDome", typeof(DvrCameraDataObject), GetBitmap("DomeDivar_48"));
            AddImage(ImageTypes.Map, "SpecialImageDome", typeof(AllegiantCameraDataObject), GetBitmap("DomeMatrix_48"));
            AddImage(ImageTypes.Map, "SpecialImageDome", typeof(OnvifCameraDataObject), GetBitmap("DomeOnvif_48"));
            AddImage(ImageTypes.Map, "SpecialImageDome", typeof(StreamingGatewayChannelDataObject), GetBitmap("DomeStreamingGateway_48"));

            // ALL CAMERAS - PANORAMIC
            AddImage(ImageTypes.Map, "SpecialImagePanoramic", typeof(VcsCameraDataObject), GetBitmap("Panoramic_48"));
            // Panoramic icons exist only for three camera types; a panoramic camera of another
            // type gets whatever its base types map to under this key.
            AddImage(ImageTypes.Map, "SpecialImagePanoramic", typeof(StreamingGatewayChannelDataObject), GetBitmap("Panoramic_48"));
            AddImage(ImageTypes.Map, "SpecialImagePanoramic", typeof(AllegiantCameraDataObject), GetBitmap("Panoramic_48"));
        }

        /// <summary>
        /// Returns an image corresponding to the given tag (and its state). The tag is the same we used to associated an image with it, 
        /// e.g a class type or DataObject with an operation state.
        /// The image is a structural tree node image, usually 16x16 pixels.
        /// </summary>
        /// <param name="tag">The data that was associated with the control before, could be a CDO or some other object.</param>
        /// <returns>Returns an image or null if there is no image for that object/state combination</returns>
        public Image Image(object tag)
        {
            // Without an angle, -1 is passed, which matches no case in the direction switch, so
            // map cameras keep the "BasicImage" map unless they are dome or panoramic.
            return Image(tag, ImageTypes.StructuralTree);
        }

        /// <summary>
        /// Create an image map of correct type, by default this is a HierarchicalType2SingleImageMap. Returns an image object for
        /// the default image.
        /// </summary>
        /// <returns>Return an new appropiate image map</returns>
        protected HierarchicalType2SingleImageMap CreateHierachicalType2SingleImageMap()
        {
            var imageMap = new HierarchicalType2SingleImageMap();
            // Seeding the base DataObject type means a lookup of any DataObject subtype finds at
            // least this image and does not fail.
            imageMap.Add(typeof(DataObject), defaultImage);
            return imageMap;
        }

        /// <summary>
        /// Add images to the table
        /// </summary>
        /// <param name="controlType"></param>
        /// <param name="state"></param>
        /// <param name="objectType"></param>
        /// <param name="image"></param>
        protected void AddImage(ImageTypes controlType, string state, Type objectType, Image image)
        {
            IDictionary<string, HierarchicalType2SingleImageMap> state2ImageMap;
            if (!control2ImageTable.TryGetValue(controlType, out state2ImageMap))
            {
                state2ImageMap = new Dictionary<string, HierarchicalType2SingleImageMap>();
                control2ImageTable.Add(controlType, state2ImageMap);
            }

            HierarchicalType2SingleImageMap ht2ImageMap;
            if (!state2ImageMap.TryGetValue(state, out ht2ImageMap))
            {
                ht2ImageMap = CreateHierachicalType2SingleImageMap();
                state2ImageMap.Add(state, ht2ImageMap);
            }
            // This uses Add, so registering the same type twice under one control type and state
            // is expected to fail inside the map rather than overwrite.
            ht2ImageMap.Add(objectType, image);
        }

        private void AddHierarchicalType2SingleImageMap(ImageTypes controlType, string state, HierarchicalType2SingleImageMap map)
        {
            // This replaces nothing; it creates a new state table for the control type, holding
            // only the given state.
            var state2ImageMap = new Dictionary<string, HierarchicalType2SingleImageMap> 
            {
                {state, map}
            };

            // This throws if the control type already has a table, so each control type may be
            // passed here only once and before any AddImage for it.
            control2ImageTable.Add(controlType, state2ImageMap);
        }

        /// <summary>
        /// Get all states that are currently active
        /// </summary>
        /// <returns>All states active</returns>
        public IEnumerable<string> GetCurrentlyActiveStates()
        {
            // A new empty list is returned each call; this provider tracks no states.
            IList<string> activeStates = new List<string>();
            return activeStates;
        }

        /// <summary>
        /// Get image for a given state
        /// </summary>
        /// <param name="state">The image state</param>
        /// <returns>An image or null if there is no image corresponding to this state</returns>
        public Image GetImageForState(string state)
        {
            return null;
        }

        /// <summary>
        /// Returns an image corresponding to the given tag (and its state). The tag is the same we used to associated an image with it, 
        /// e.g a class type or DataObject with an operation state. 
        /// </summary>
        /// <param name="tag">The data that was associated with the control before, could be a DataObject or some other object.</param>
        /// <param name="controlType">The control type identifies how the images are organised</param>
        /// <returns>Return an image or null if there is no image for that object/state combination</returns>
        public Image Image(object tag, ImageTypes controlType)
        {
            return Image(tag, controlType, -1);
        }

        /// <summary>
        /// Returns an image corresponding to the given tag (and its state). The tag is the same we used to associated an image with it, 
        /// e.g a class type or DataObject with an operation state. If the object is a CameraDataObject, during map usage, it is possible to pass an angle value for customization purpose.
        /// </summary>
        /// <param name="tag">The data that was associated with the control before, could be a DataObject or some other object.</param>
        /// <param name="controlType">The control type identifies how the images are organised</param>
        /// <param name="angle"> Necessary for custom images based on angles for cameras, between 0° and 360°. If set to Invalid, no angle will be considered during image determination.</param>
        /// <returns>Return an image or null if there is no image for that object/state combination</returns>
        public Image Image(object tag, ImageTypes controlType, short angle)
        {
            return Image(tag, controlType, angle, out _);
        }

        /// <summary>
        /// Returns an image corresponding to the given tag (and its state). The tag is the same we used to associated an image with it, 
        /// e.g a class type or DataObject with an operation state. If the object is a CameraDataObject, during map usage, it is possible to pass an angle value for customization purpose.
        /// </summary>
        /// <param name="tag">The data that was associated with the control before, could be a DataObject or some other object.</param>
        /// <param name="controlType">The control type identifies how the images are organised</param>
        /// <param name="angle"> Necessary for custom images based on angles for cameras, between 0° and 360°. If set to Invalid, no angle will be considered during image determination. </param>
        /// <param name="imageIdentifierString">Return-Parameter, contains the ID string of the delivered image.</param>
        /// <returns>Return an image or null if there is no image for that object/state combination.</returns>
        public Image Image(object tag, ImageTypes controlType, short angle, out string imageIdentifierString)
        {
            return Image(tag, controlType, angle, out imageIdentifierString, false);
        }

        
        /// <summary>
        /// Get a ImageSource fron a given image (convert it if necessary) and an imageIdentifierString
        /// </summary>
        /// <param name="image">The image to get or convert</param>
        /// <param name="imageIdentifierString">The image's imageIdentifierString generated during Image() method's call</param>
        /// <returns>An ImageSource corresponding to the image/imageIdentifierString specified</returns>
        public ImageSource GetImageSource(Image image, string imageIdentifierString)
        {
            ImageSource imageSource;
            // The cache is keyed only by identifier, so the image argument is used only on the
            // first call for that identifier. Later calls return the first conversion even if a
            // different image is passed.
            if (!imageSourceCache.TryGetValue(imageIdentifierString, out imageSource))
            {
                imageSource = ImageConverter.Convert(image);
                imageSourceCache.Add(imageIdentifierString, imageSource);
            }

            return imageSource;
        }

        /// <summary>
        /// Returns an image corresponding to the given tag (and its state). The tag is the same we used to associated an image with it, 
        /// e.g a class type or DataObject with an operation state. If the object is a CameraDataObject, during map usage, it is possible to pass an angle value for customization purpose.
        /// </summary>        
        /// <param name="tag">The data that was associated with the control before, could be a DataObject or some other object.</param>
        /// <param name="controlType">The control type identifies how the images are organised</param>
        /// <param name="angle"> Necessary for custom images based on angles for cameras, between 0° and 360°. If set to Invalid, no angle will be considered during image determination.</param>
        /// <param name="imageIdentifierString">Return-Parameter, contains the ID string of the delivered image.</param>
        /// <param name="ignoreStates">If overriden and true, states will be ignored during image determination. Useful for retrieving state images of specified images of object.</param>
        /// <returns></returns> 
        public Image Image(object tag, ImageTypes controlType, short angle, out string imageIdentifierString, bool ignoreStates)
        {
            // The out value stays empty if a lookup below throws before the identifier is built.
            imageIdentifierString = string.Empty;
            try
            {
                imageTimeCounter.Reset();
                var types2ImageMap = control2ImageTable[controlType];
                // This throws KeyNotFoundException for a control type registered without a
                // "BasicImage" state, and for control types not in the table at all.
                var image2SingleImageMap = types2ImageMap["BasicImage"];
                var identifier = new StringBuilder(controlType.ToString());
                var cameraDataObject = tag as CameraDataObject;

                // Machen wir einen Spezialfall auf, weil wir ein Custom Image für Kameras haben.
                if (cameraDataObject != null)
                {
                    // Dome takes precedence over panoramic, and both take precedence over the
                    // angle. These keys exist only under ImageTypes.Map, so under another control
                    // type a dome or panoramic camera falls through to the angle switch.
                    if (cameraDataObject.IsDomeCamera && types2ImageMap.ContainsKey("SpecialImageDome")) 
                    {
                        image2SingleImageMap = types2ImageMap["SpecialImageDome"];
                        identifier.AppendFormat("${0}", "Dome");
                    }
                    else if (cameraDataObject.PanoramicMode != PanoramicMode.None && types2ImageMap.ContainsKey("SpecialImagePanoramic"))
                    {
                        image2SingleImageMap = types2ImageMap["SpecialImagePanoramic"];
                        identifier.AppendFormat("${0}", "Panoramic");
                    }
                    else
                    {
                        // Only exact multiples of 45 from 0 to 315 pick a direction map. For
                        // example, 30 or 360 matches nothing, and the camera keeps the
                        // "BasicImage" map with no direction suffix in the identifier.
                        switch (angle)
                        {
                            case 0:
                                image2SingleImageMap = types2ImageMap["MapCameraUp"];
                                identifier.AppendFormat("${0}", "MapCameraUp");
                                break;
                            case 45:
                                image2SingleImageMap = types2ImageMap["MapCameraUpRight"];
                                identifier.AppendFormat("${0}", "MapCameraUpRight");
                                break;
                            case 90:
                                image2SingleImageMap = types2ImageMap["MapCameraRight"];
                                identifier.AppendFormat("${0}", "MapCameraRight");
                                break;
                            case 135:
                                image2SingleImageMap = types2ImageMap["MapCameraDownRight"];
                                identifier.AppendFormat("${0}", "MapCameraDownRight");
                                break;
                            case 180:
                                image2SingleImageMap = types2ImageMap["MapCameraDown"];
                                identifier.AppendFormat("${0}", "MapCameraDown");
                                break;
                            case 225:
                                image2SingleImageMap = types2ImageMap["MapCameraDownLeft"];
                                identifier.AppendFormat("${0}", "MapCameraDownLeft");
                                break;
                            case 270:
                                image2SingleImageMap = types2ImageMap["MapCameraLeft"];
                                identifier.AppendFormat("${0}", "MapCameraLeft");
                                break;
                            case 315:
                                image2SingleImageMap = types2ImageMap["MapCameraUpLeft"];
                                identifier.AppendFormat("${0}", "MapCameraUpLeft");
                                break;
                        }
                    }
                }

                // Machen wir einen Spezialfall auf, weil wir ein Custom Image für ungültige TreeNodeLinkedObjectPlaceholders haben.
                var removedTreeNode = tag as TreeNodeLinkedObjectPlaceholder;
                // No "RemovedEntry" state is registered by this class. The key must come from the
                // default map provider's table; otherwise a removed placeholder keeps the
                // "BasicImage" map. The suffix is appended without the "$" separator used elsewhere.
                if (removedTreeNode != null && removedTreeNode.IsRemoved && types2ImageMap.ContainsKey("RemovedEntry"))
                {
                    image2SingleImageMap = types2ImageMap["RemovedEntry"];
                    identifier.Append("Removed");
                }

                // The identifier must be complete before the cache lookup. Any state a subclass
                // adds to the image must also be added to the string here, or two different images
                // would share one cache entry.
                ProcessStateInformation2String(identifier, tag, types2ImageMap, ignoreStates);

                imageIdentifierString = identifier.ToString();

                Image image;
                if (!imageCache.TryGetValue(imageIdentifierString, out image))
                {
                    // Only a cache miss builds a new image, so the first tag seen for an
                    // identifier decides the cached image for all later tags with that identifier.
                    image = ProcessStateInformation2Image(tag, image2SingleImageMap, types2ImageMap, ignoreStates);
                    imageCache.Add(imageIdentifierString, image);
                }

                if (Logger.IsDebugEnabled)
                {
                    if (tag is DeviceDataObject)
                    {
                        Logger.DebugFormat("Device <{0}> has states {1}", ((DeviceDataObject)tag).DisplayName, imageIdentifierString);
                    }
                }

                return image;
            }
            finally
            {
                // This runs on success and on exceptions alike, so the tally includes lookups that
                // threw.
                imageTally.Add(imageTimeCounter.Miliseconds());
            }
        }

        /// <summary>
        /// This method converts state information to a String string. Can be overridden by subclasses to include state information in the identifier string.
        /// </summary>
        /// <param name="identifier">The string to store an identifier for an image.</param>
        /// <param name="cdo">Contains information about device.</param>
        /// <param name="state2Image">Mapping of states and images to retrieve custom image based on states.</param>
        /// <param name="ignoreStates">If true, states won't be considered in determining the string identifier.</param>
        protected virtual void ProcessStateInformation2String(StringBuilder identifier, object cdo, IDictionary<string, HierarchicalType2SingleImageMap> state2Image, bool ignoreStates)
        {
            // A camera with a proxy-attached camera is keyed by the attached camera's type.
            // Otherwise every such camera would share the proxy's type in the identifier and get
            // the proxy's cached image.
            var realDeviceObject = GetProxyAttachedCameraIfNecessary(cdo); // hoechst wichtig, weil sonst imageIdentifierString immer das apOnlyDevice ist.

            // For example, a camera looked up in the map at angle 90 gives "Map$MapCameraRight$"
            // followed by the full name of its concrete type.
            identifier.AppendFormat("${0}", realDeviceObject.GetType().ToString());
        }

        /// <summary>
        /// This method converts state information to an image. Can be overridden by subclasses to include state information in the image.
        /// </summary>
        /// <param name="cdo">Contains information about device.</param>
        /// <param name="ht2Im">Maps types to images for the given control type without states.</param>
        /// <param name="state2Image">Maps states and types to images.</param>
        /// <param name="ignoreStates">If true, states won't be considered in determining the image</param>
        /// <returns></returns>
        protected virtual Image ProcessStateInformation2Image(object cdo, HierarchicalType2SingleImageMap ht2Im, IDictionary<string, HierarchicalType2SingleImageMap> state2Image, bool ignoreStates)
        {
            // This text is only built when debug logging is on, and it is never used afterwards.
            var imgOverlay = new StringBuilder();
            if (Logger.IsDebugEnabled)
            {
                if (cdo is DeviceDataObject)
                {
                    imgOverlay.Append("Device: " + ((DeviceDataObject)cdo).DisplayName + " has States: ");
                }
            }

            object realDeviceObject = GetProxyAttachedCameraIfNecessary(cdo);

            // The type lookup must use the same proxy-resolved object as the identifier, so the
            // cached image matches its key. The clone keeps callers from altering the shared image
            // registered in the map.
            var image = (Image)ht2Im[realDeviceObject.GetType()].Clone();
            return image;
        }

        private static object GetProxyAttachedCameraIfNecessary(object cdo)
        {
            var camera = cdo as Ixdalin.Cctv.DeviceApi.ICamera; // not 244's server-side Ixdalin.Vms.Core.ICamera
            if (camera != null)
            {
                // This returns the proxy-attached camera when present, and otherwise the object
                // unchanged. Non-camera objects always pass through unchanged.
                var pac = camera.ProxyAttachedCamera;
                if (pac != null)
                {
                    cdo = pac;
                }
            }
            return cdo;
        }

        private static Bitmap GetBitmap(string name)
        {
            return ImageProviderFactory.GetBitmap(name);
        }
    }
}
