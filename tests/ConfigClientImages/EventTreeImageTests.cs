/*
 * Checks how EventTreeImageProvider picks images for event-tree nodes. State values, state events
 * and plain events get three distinct images, and device nodes get one. Objects that are not nodes
 * get null. A device category whose type has no category attribute gets an image that is reused on
 * the next call. The images need an IoC context, so the static constructor pushes an empty one
 * once per test run if none exists yet.
 */
using System.IO;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.EventTree;
using ObjectRepository.Packages.SnmpTrap;
using Xunit;

namespace Ixdalin.Tests.ConfigClientImages
{
    public class EventTreeImageTests
    {
        // The images read the host application's window style from the IoC context: one without a GUI application.
        static EventTreeImageTests()
        {
            // A context pushed earlier by another test is kept; an empty one is only pushed when
            // none exists.
            if (ServiceProviderSetting<StackedApplicationContextProvider>.AppContextProvider != null) return;
            var wiring = Path.Combine(Path.GetTempPath(), "h48-no-gui-application.xml");
            // An empty objects list gives a context with no GUI application in it.
            File.WriteAllText(wiring, "<objects />");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
        }

        [Fact]
        public void Event_tree_nodes_get_their_kind_of_image_state_values_before_state_events_before_events()
        {
            var provider = new EventTreeImageProvider();

            var stateValueImage = provider.Image(new StateValueNode(null, "1"));
            // GetEventImage(true) must be the very instance given to state-event nodes, and
            // GetEventImage(false) the one given to plain event nodes.
            Assert.Same(EventTreeImageProvider.GetEventImage(true), provider.Image(new StateEventNode(null)));
            Assert.Same(EventTreeImageProvider.GetEventImage(false), provider.Image(new EventNode(null)));
            Assert.NotNull(stateValueImage);
            // Together with the next assertion, this shows state values have an image of their
            // own, distinct from both event images.
            Assert.NotSame(EventTreeImageProvider.GetEventImage(true), stateValueImage);
            Assert.NotSame(EventTreeImageProvider.GetEventImage(false), stateValueImage);
            // A device node built from a concrete device type gets some image; which one is not
            // checked.
            Assert.NotNull(provider.Image(new DeviceNode(typeof(RMonTrafficWatcherDeviceDataObject))));
            // An object that is not a tree node gets null rather than an exception.
            Assert.Null(provider.Image("not a node"));
        }

        [Fact]
        public void Device_category_without_attribute_gets_the_misc_devices_image_once()
        {
            var provider = new EventTreeImageProvider();
            // typeof(string) carries no device-category attribute, so it stands for any category
            // without one.
            var first = provider.Image(new DeviceCategoryNode(typeof(string)));
            Assert.NotNull(first);
            // The second category node gets the same instance, so the image is created only once.
            Assert.Same(first, provider.Image(new DeviceCategoryNode(typeof(string))));
        }
    }
}
