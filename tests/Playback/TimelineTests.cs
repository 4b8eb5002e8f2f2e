/*
 * Builds the playback timeline service and its view model from the component wiring and checks how
 * they work together. A pane's content, whose decoder holds ten-minute recordings at 8:00 and
 * 9:00, is turned into a timeline archive. The tests then check the archive's entries and markers,
 * the selection, the player's position and state-change events, and the next-recording and
 * position-hairline tools. Some effects of the player and the tools arrive later, so those tests
 * pump the Windows Forms message loop until the expected state shows up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineControl;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Xunit;
using NativeEntry = Ixdalin.Vms.Client.OpClient.VideoComp.Interface.ArchiveEntry;
using NativeEntryType = Ixdalin.Vms.Client.OpClient.VideoComp.Interface.ArchiveEntryType;

namespace Ixdalin.Tests.Playback
{
    /// <summary>The playback timeline (074) and its tools (072) as 243's ComponentWiring (Playback.xml) makes them.</summary>
    public class TimelineTests
    {
        /// <summary>
        /// Every time in these tests is built from this 8:00 instant. It is marked UTC because a
        /// TimelineRange rejects a Local time, as the range test shows.
        /// </summary>
        private static readonly DateTime Eight = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);

        private readonly ITimelineService timeline;
        private readonly TimelineViewModel viewModel;

        public TimelineTests()
        {
            // xUnit makes a new instance of this class for every test, so the wiring is pushed and
            // both objects are fetched before each test. The first test's Archives.Single relies
            // on the timeline holding no archive left over from another test.
            ComponentWiring.Push();
            timeline = ServiceProvider.GetObject<ITimelineService>("TimelineService");
            viewModel = ServiceProvider.GetObject<TimelineViewModel>("TimelineViewModel");
        }

        /// <summary>A playback pane's content: its decoder has an archive with a recording at 8:00 and a motion recording at 9:00.</summary>
        private static IDibosArchiveCompatibleCameoContent PlaybackContent(string name)
        {
            // The recordings run from 8:00 to 8:10 and from 9:00 to 9:10, and the second also
            // carries the motion flag. The returned content answers only its ImageDecoder and
            // DisplayName getters, looked up by accessor name.
            var decoder = new ImageDecoderWrapper();
            decoder.Recordings.Add(new NativeEntry { StartTime = Eight, Duration = TimeSpan.FromMinutes(10), RecordingType = NativeEntryType.ProgVideoDigital });
            decoder.Recordings.Add(new NativeEntry { StartTime = Eight.AddHours(1), Duration = TimeSpan.FromMinutes(10), RecordingType = NativeEntryType.ProgVideoDigital | NativeEntryType.MotionActiveState });
            return Answering.Of<IDibosArchiveCompatibleCameoContent>(new Dictionary<string, Func<object[], object>>
            {
                ["get_ImageDecoder"] = a => decoder,
                ["get_DisplayName"] = a => name,
            });
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Tries up to 250 times at 20 ms each, about five seconds in all, and DoEvents lets
            // work posted to the UI thread run in between. On timeout it returns without failing,
            // so the assertions that follow report the failure.
            for (int i = 0; i < 250 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void APaneSwitchedToPlaybackJoinsTheTimelineWhichMovesItsPlayerToTheSelectedTimeAndTheNextRecording()
        {
            Tool next = ServiceProvider.GetObject<IToolFactory>("TimelineNextRecordingPlaybackToolFactory").MakeTool("TimelineNextRecordingPlaybackTool");
            // The tool is disabled before any archive joins the timeline. It is enabled below once
            // one has joined and a time is selected.
            Assert.False(next.IsEnabled);

            ITimelineArchive archive = timeline.CreateArchive(PlaybackContent("Gate"));
            Assert.Same(archive, timeline.Archives.Single());
            // The query from 7:30 over two hours covers both recordings. Both come back as Normal
            // entries, the motion-flagged one included.
            Assert.Equal(new[] { ArchiveVideoEntryType.Normal, ArchiveVideoEntryType.Normal },
                archive.GetEntriesAsync(Eight.AddMinutes(-30), TimeSpan.FromHours(2), 800).Result.OfType<ArchiveVideoEntry>().Select(e => e.Type).ToArray());

            // Selecting 8:05 moves both the player's position and the view model's selection start
            // to that instant.
            viewModel.SetSelectedTimeForPlayback(Eight.AddMinutes(5), true, true);
            Assert.Equal(Eight.AddMinutes(5), timeline.Player.CurrentPositionUtc);
            Assert.Equal(Eight.AddMinutes(5), viewModel.SelectionStartTime);

            Assert.True(next.IsEnabled);
            // 8:05 lies inside the 8:00 recording, so the next recording is the one at 9:00. The
            // jump finishes later, which is why the test waits before checking the player and the
            // selection.
            next.Execute();
            WaitFor(() => timeline.SelectedTime.StartTimeUtc == Eight.AddHours(1));
            Assert.Equal(Eight.AddHours(1), timeline.Player.CurrentPositionUtc);
            Assert.Equal(Eight.AddHours(1), timeline.SelectedTime.StartTimeUtc);
        }

        [Fact]
        public void ThePositionHairlineToolCentresTheViewOnTheSelectionOnlyWhenTheSelectionIsOutsideIt()
        {
            Tool hairline = ServiceProvider.GetObject<IToolFactory>("TimelinePositionHairlinePlaybackToolFactory").MakeTool("TimelinePositionHairlinePlaybackTool");
            ((IToolContext)hairline).SetContext(new Panel());
            timeline.SelectedTime = new TimelineRange(Eight);
            viewModel.ViewTimeSpan = TimeSpan.FromMinutes(10);

            viewModel.ViewStartTime = Eight.AddMinutes(-2);
            hairline.Execute();
            // A ten-minute view starting at 7:58 covers 7:58 to 8:08, which contains the 8:00
            // selection, so the view start is left unchanged.
            Assert.Equal(Eight.AddMinutes(-2), viewModel.ViewStartTime);

            viewModel.ViewStartTime = Eight.AddHours(3);
            hairline.Execute();
            // A view starting at 11:00 misses 8:00, so the tool centres the selection: 8:00 minus
            // half of ten minutes gives 7:55.
            Assert.Equal(Eight.AddMinutes(-5), viewModel.ViewStartTime);
        }

        [Fact]
        public void ATimeRangeTakesOnlyUtcTimesAndItsSpanIsEndMinusStart()
        {
            Assert.Throws<ArgumentException>(() => new TimelineRange(DateTime.SpecifyKind(Eight, DateTimeKind.Local)));
            // The span is simply end minus start, so an end three minutes before the start gives
            // minus three minutes instead of an error.
            Assert.Equal(TimeSpan.FromMinutes(-3), new TimelineRange(Eight, Eight.AddMinutes(-3)).Span);
            // A range built from a start and a span equals one built from the same start and the
            // matching end.
            Assert.Equal(new TimelineRange(Eight, TimeSpan.FromMinutes(3)), new TimelineRange(Eight, Eight.AddMinutes(3)));
        }

        [Fact]
        public void AnArchivesMarkersInTheRangeComeWithItsRecordingsAndChangingThemAsksTheTimelineToRefresh()
        {
            ITimelineArchive archive = timeline.CreateArchive(PlaybackContent("Yard"));
            int refreshes = 0;
            timeline.RefreshRequested += (s, e) => refreshes++;
            archive.AddMarkers(new ArchiveMarkerEntry[]
            {
                new VcaArchiveMarkerEntry { Begin = Eight.AddMinutes(1), Span = TimeSpan.FromSeconds(5) },
                new LogbookEventArchiveMarkerEntry { Begin = Eight.AddHours(5) },
            });
            Assert.Equal(2, archive.MarkerCount);
            // Both markers arrive in one AddMarkers call, which raises one refresh request.
            Assert.Equal(1, refreshes);
            // The half-hour window from 8:00 includes the VCA marker at 8:01 but not the logbook
            // marker at 13:00.
            Assert.Single(archive.GetEntriesAsync(Eight, TimeSpan.FromMinutes(30), 800).Result.OfType<VcaArchiveMarkerEntry>());
            Assert.Empty(archive.GetEntriesAsync(Eight, TimeSpan.FromMinutes(30), 800).Result.OfType<LogbookEventArchiveMarkerEntry>());

            // Removing by type drops just the VCA marker and raises a second refresh request.
            archive.RemoveMarkers<VcaArchiveMarkerEntry>();
            Assert.Equal(1, archive.MarkerCount);
            Assert.Equal(2, refreshes);
        }

        [Fact]
        public void OnlyAnArchiveOfTheTimelineCanBeSelectedAndRemovingItClearsTheSelection()
        {
            var content = PlaybackContent("Gate");
            ITimelineArchive archive = timeline.CreateArchive(content);
            // Creating a second archive for content that already has one returns null.
            Assert.Null(timeline.CreateArchive(content));

            timeline.SelectedArchive = archive;
            Assert.Same(archive, timeline.SelectedArchive);
            timeline.RemoveArchive(archive);
            Assert.Null(timeline.SelectedArchive);
            // Once removed, the archive no longer belongs to the timeline, so selecting it leaves
            // the selection null.
            timeline.SelectedArchive = archive;
            Assert.Null(timeline.SelectedArchive);
            Assert.Null(timeline.FindArchive(content));
        }

        [Fact]
        public void ThePlayersStateChangeCarriesThePlayingFlagSpeedAndDirectionItChangedTo()
        {
            ITimelineMediaPlayer player = timeline.Player;
            player.CurrentPositionUtc = Eight;
            var states = new List<PlayerStateChangeEventArgs>();
            player.PlayerStateChanged += (s, e) => states.Add(e);

            // Each of the four calls raises one state change that carries the state after the
            // call. Play reports Normal speed and Forward; then speed, direction and finally the
            // playing flag change one at a time.
            player.Play();
            player.Speed = (PlaybackSpeed)1;
            player.Direction = PlaybackDirection.Backward;
            player.Pause();
            // The events may arrive later, so the test waits for all four before comparing them in
            // order.
            WaitFor(() => states.Count == 4);

            Assert.Equal(new[] { true, true, true, false }, states.Select(e => e.IsPlaying).ToArray());
            Assert.Equal(new[] { PlaybackSpeed.Normal, (PlaybackSpeed)1, (PlaybackSpeed)1, (PlaybackSpeed)1 }, states.Select(e => e.Speed).ToArray());
            Assert.Equal(new[] { PlaybackDirection.Forward, PlaybackDirection.Forward, PlaybackDirection.Backward, PlaybackDirection.Backward },
                states.Select(e => e.Direction).ToArray());
        }

        [Fact]
        public void JumpingToTheLastRecordingWhilePlayingPausesThePlayerAndPlayStartsItAgain()
        {
            timeline.CreateArchive(PlaybackContent("Gate"));
            ITimelineMediaPlayer player = timeline.Player;
            // 9:10 is the end of the last recording: 9:00 plus ten minutes.
            DateTime last = Eight.AddHours(1).AddMinutes(10);
            player.CurrentPositionUtc = Eight;
            var states = new List<PlayerStateChangeEventArgs>();
            player.PlayerStateChanged += (s, e) => states.Add(e);

            player.Play();
            player.JumpToLastRecording();
            // The jump raises a second state change with IsPlaying false and leaves the player
            // paused at 9:10.
            WaitFor(() => player.CurrentPositionUtc == last && states.Count == 2);
            Assert.Equal(last, player.CurrentPositionUtc);
            Assert.False(player.IsPlaying);
            Assert.Equal(new[] { true, false }, states.Select(e => e.IsPlaying).ToArray());

            player.Play();
            // Playing again from the end moves the position past 9:10, so playback runs on beyond
            // the last recording.
            WaitFor(() => player.CurrentPositionUtc > last);
            player.Pause();
            Assert.True(player.CurrentPositionUtc > last);
        }
    }
}
