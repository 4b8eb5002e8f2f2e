/*
 * Tests the pane controllers' state image and context menu on a 2 by 1 pane space registered for
 * each test. Playback pane content is built with Answering.Of, and its metadata area visibility is
 * kept in a field so a menu choice can be read back. The context menu provider is made by
 * reflection from its assembly, with a permissions object whose MetaData answer is chosen per
 * call. Items flattens a menu so the tests can compare item texts in order and click items by
 * their text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using Xunit;

namespace Ixdalin.Tests.CameoSystem
{
    /// <summary>The panes' controllers (057): their state images and their context menu.</summary>
    public class CameoControllersTests : IDisposable
    {
        private readonly Space space;
        /// <summary>
        /// The playback content's AdditionalDataAreaVisibility reads and writes this field; it
        /// starts at RightSide, which is why the menu then offers the area below.
        /// </summary>
        private AreaVisibility metadataArea = AreaVisibility.RightSide;

        public CameoControllersTests()
        {
            space = new Space(2, 1, CameoServiceTests.VideoContent);
            CameoService.RegisterCameoSpace(space, 1);
        }

        public void Dispose() => CameoService.UnregisterCameoSpace(space);

        /// <summary>
        /// The dictionary keys are the property accessor names, get_ and set_; the setter stores
        /// its argument in metadataArea and returns null because it has no value.
        /// </summary>
        private ICameoContent PlaybackContent(ICameoDisplayable displayable) =>
            Answering.Of<IPlaybackVideoCameoContent>(new Dictionary<string, Func<object[], object>>
            {
                ["get_CameoDisplayable"] = a => displayable,
                ["get_AdditionalDataAreaVisibility"] = a => metadataArea,
                ["set_AdditionalDataAreaVisibility"] = a => { metadataArea = (AreaVisibility)a[0]; return null; },
            });

        private class Context : IContext
        {
            public Control Control { get; set; }
            public System.Drawing.Point Point { get; set; }
        }

        /// <summary>
        /// throwOnError true makes a missing type fail at once. The constructor receives the
        /// permissions, three nulls, and two objects given no answers, and every call builds a new
        /// provider.
        /// </summary>
        private static IContextMenuProvider MenuProvider(bool metadataPermitted) =>
            (IContextMenuProvider)Activator.CreateInstance(
                Type.GetType("Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers.CameoContextMenuProvider, Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers", true),
                Answering.Of<IUserPermissions>(new Dictionary<string, Func<object[], object>> { ["MetaData"] = a => metadataPermitted }),
                null, null, null,
                Answering.Of<IRoutedAccessInfoProvider>(new Dictionary<string, Func<object[], object>>()),
                Answering.Of<IDeviceTypeMenuProviderMgr>(new Dictionary<string, Func<object[], object>>()));

        /// <summary>
        /// Depth first: each item comes before its sub-items, so "Show stream" is followed by
        /// "Stream 1" and "Stream 2".
        /// </summary>
        private static IEnumerable<MenuItem> Items(Menu menu) => menu.MenuItems.Cast<MenuItem>().SelectMany(i => new[] { i }.Concat(Items(i)));

        /// <summary>The archive player's ComponentWiring (050) makes the controller as its application does.</summary>
        [Fact]
        public void APlaybackContentInAnArchivePlayerPaneGetsThePlaybackStateImage()
        {
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/NvrArchivePlayer/NvrArchivePlayerOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            // Pushes the archive player's ComponentWiring so the controller is made as it is in
            // that application.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            var controller = (IDisposable)ServiceProvider.GetObject<object>("ArchivePlayerCameoStateImageController");
            try
            {
                // Only pane 0 uses the playback content; pane 1 keeps the space's VideoContent.
                space[0].Factory = PlaybackContent;
                space[0].Displayable = CameoServiceTests.Camera("Entrance");
                space[1].Displayable = CameoServiceTests.Camera("Hall");

                Assert.NotNull(space[0].StatusImage);
                Assert.Null(space[1].StatusImage);
            }
            finally
            {
                // The controller is disposed in finally, even when an assert fails.
                controller.Dispose();
            }
        }

        [Fact]
        public void ChoosingAStreamShowsItUntranscodedAndKeepsThePanesView()
        {
            Pane pane = space[0];
            pane.Displayable = CameoServiceTests.Camera("Entrance");
            // Transcoding is on and the pane is maximized, so the menu shows Transcoded checked
            // and offers Minimize.
            pane.Displayable.TranscodedEnabled = true;
            pane.Maximized = true;
            var view = new CameoViewState();
            // The view state has a width of 500, to check that the width survives the content
            // change.
            view.SetBounds(100, 200, 500, 500);
            pane.ViewState = view;
            ICameoContent before = pane.Content;

            Menu menu = MenuProvider(true).Menu(new Context { Control = pane });
            Assert.Equal(new[] { "Minimize", "Close", "Show stream", "Stream 1", "Stream 2", "Transcoded" }, Items(menu).Select(i => i.Text));
            Assert.True(Items(menu).Single(i => i.Text == "Transcoded").Checked);
            // Choosing Stream 2 turns transcoding off, sets live stream 2 and makes new content.
            Items(menu).Single(i => i.Text == "Stream 2").PerformClick();

            Assert.False(pane.Displayable.TranscodedEnabled);
            Assert.Equal(new StreamSelector(2), pane.Displayable.LiveStreamNumber);
            Assert.NotSame(before, pane.Content);
            // The pane gets a new view state object, but the width of 500 carries over.
            Assert.NotSame(view, pane.ViewState);
            Assert.Equal(500, pane.ViewState.W);
            // The menu built before the stream change can still be used to minimize the pane.
            Items(menu).Single(i => i.Text == "Minimize").PerformClick();
            Assert.False(pane.Maximized);
        }

        [Fact]
        public void APlaybackPaneOffersTheOtherMetadataSideOnlyWithTheMetadataPermission()
        {
            Pane pane = space[0];
            pane.Factory = PlaybackContent;
            pane.Displayable = CameoServiceTests.Camera("Entrance");

            // Without the permission, no metadata item is offered.
            Assert.DoesNotContain("Hide metadata", Items(MenuProvider(false).Menu(new Context { Control = pane })).Select(i => i.Text));
            Menu menu = MenuProvider(true).Menu(new Context { Control = pane });
            // The list has no Minimize because the pane isn't maximized, and no stream numbers
            // under Show stream for this playback content.
            Assert.Equal(new[] { "Close", "Hide metadata", "Show metadata below", "Show stream", "Transcoded" }, Items(menu).Select(i => i.Text));
            // With the area at RightSide, the other choice offered is below.
            Items(menu).Single(i => i.Text == "Show metadata below").PerformClick();

            Assert.Equal(AreaVisibility.Below, metadataArea);
            // A context on the space itself rather than on a pane gets no menu.
            Assert.Null(MenuProvider(true).Menu(new Context { Control = space }));
        }
    }
}
