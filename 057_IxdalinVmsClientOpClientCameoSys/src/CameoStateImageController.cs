/*
 * Keeps cameo status images in line with object states and the selected time zone. On each content
 * change the old content is deregistered before the new one is registered. Live video content gets
 * its image from the state image provider and is reference-counted per object: the first cameo for
 * an object subscribes its camera to the state dispatcher, and the last one unsubscribes it. State
 * changes are queued through GuiHost.BeginInvoke and update every live cameo that shows a changed
 * object. Playback cameos get one of two play images, depending on whether the object's time zone
 * equals the selected one.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using IStateChangeDispatcher = Ixdalin.Vms.Frontend.OpClient.ObjectStateTable.IStateChangeDispatcher;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers
{
    /// <summary>
    /// Updates cameo's state image depending on <see cref="ILiveVideoCameoContent"/> and <see cref="ObjectState"/>.
    /// </summary>
    internal sealed class CameoStateImageController : IDisposable
    {
        private readonly IStateChangeDispatcher stateChangeDispatcher;
        private readonly IStateImageProvider stateImageProvider;
        private readonly ITimeZoneService timeZoneService;

        /// <summary>
        /// Counts live cameos per displayed object, so a camera is added to the dispatcher only
        /// once however many cameos show it.
        /// </summary>
        private readonly Dictionary<InstanceId, Counter> subscriptions = new Dictionary<InstanceId, Counter>();

        public CameoStateImageController(IStateChangeDispatcher stateChangeDispatcher, IStateImageProvider stateImageProvider, ITimeZoneService timeZoneService)
            : this(stateImageProvider)
        {
            this.stateChangeDispatcher = stateChangeDispatcher;
            this.timeZoneService = timeZoneService;
            this.timeZoneService.SelectedTimeZoneChanged += OnSelectedTimeZoneChanged;

            CameoService.CameoService.CameoContentChanged += CameoServiceCameoContentChanged;
        }

        private void OnSelectedTimeZoneChanged(object sender, TimeZoneChangedEventArgs e)
        {
            foreach (var cameo in CameoService.CameoService.Cameos)
            {
                var content = cameo.Content as IPlaybackVideoCameoContent;
                if (content != null)
                {
                    UpdatePlaybackCameoStatusImage(cameo);
                }
            }
        }

        private void UpdatePlaybackCameoStatusImage(ICameo cameo)
        {
            if (cameo.Content is IPlaybackVideoCameoContent)
            {
                var displayable = cameo.Displayable.Extract<IDisplayable>();
                // The object's time zone is looked up by id. The displayable is passed as
                // ITimeZoneOwner when it implements it, and as null otherwise.
                var timeZone = timeZoneService.GetObjectTimeZone(displayable.InstanceId, displayable as ITimeZoneOwner);
                var isDisplayableAssignedWithSelectedTimeZone = timeZoneService.SelectedTimeZone.Equals(timeZone);
                cameo.StatusImage = isDisplayableAssignedWithSelectedTimeZone ? Resources.CB_InstantPlaybackPlay : Resources.CB_PlaybackPlayNotSelectedTimeZone;
            }
        }

        /// <summary>
        /// Sets only the image provider. Used alone, it subscribes to nothing and leaves the
        /// dispatcher and time zone service null.
        /// </summary>
        internal CameoStateImageController(IStateImageProvider stateImageProvider)
        {
            this.stateImageProvider = stateImageProvider;
        }

        private void StateChangedHandler(ObjectState[] objectStateList)
        {
            // The dispatcher callback does not touch cameos itself; the work is queued with the
            // state array captured.
            GuiHost.BeginInvoke(() => { StateChangeUpdate(objectStateList); });
        }

        /// <summary>
        /// Update the state image according to the current, new argument state. 
        /// </summary>
        private void StateChangeUpdate(ObjectState[] objectStateList)
        {
            if (stateImageProvider == null || objectStateList.Length == 0)
            {
                return;
            }

            // Every state is matched against all cameos, so one object shown in three live cameos
            // gets three image updates, each taken from that content's camera.
            foreach (var objectState in objectStateList)
            {
                var instanceId = objectState.InstanceId;
                foreach (var cameo in CameoService.CameoService.Cameos)
                {
                    var videoCameoContent = cameo.Content as ILiveVideoCameoContent;
                    if (videoCameoContent != null && cameo.Displayable.InstanceId == instanceId)
                    {
                        cameo.StatusImage = (System.Drawing.Bitmap)stateImageProvider.Image(videoCameoContent.Camera, ImageTypes.Small);
                    }
                }
            }
        }

        private void CameoServiceCameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            // Release happens before registration. If old and new content show the same camera in
            // a single cameo, the count goes from 1 to 0, unsubscribing, and then back to 1,
            // subscribing again.
            OnCameoContentDeRegistered(oldContent);
            OnCameoContentRegistered(cameo, cameo.Content);
        }

        public void Dispose()
        {
            CameoService.CameoService.CameoContentChanged -= CameoServiceCameoContentChanged;
        }

        private void OnCameoContentRegistered(ICameo cameo, ICameoContent c)
        {
            var videoCameo = c as ILiveVideoCameoContent;
            if (videoCameo != null || c is ICameoStatusImageProvider)
            {
                // Playback content reaches the time zone branch below only if it is neither live
                // nor a status image provider.
                cameo.StatusImage = (System.Drawing.Bitmap)stateImageProvider.Image(c.CameoDisplayable.Extract<IDisplayable>(), ImageTypes.Small);

                if (videoCameo != null)
                {
                    InstanceId key = videoCameo.CameoDisplayable.InstanceId;

                    Counter counter;
                    // Counter is a class, so incrementing the stored instance updates the
                    // dictionary entry without writing it back.
                    if (subscriptions.TryGetValue(key, out counter))
                    {
                        counter.Count++;
                        return;
                    }

                    subscriptions.Add(key, new Counter { Count = 1 });
                    // The handler is registered for the camera, while the count is keyed by the
                    // displayable's instance id.
                    stateChangeDispatcher.AddObject(StateChangedHandler, videoCameo.Camera);
                    return;
                }
            }
            else if (c is IPlaybackVideoCameoContent)
            {
                UpdatePlaybackCameoStatusImage(cameo);
            }
        }

        private void OnCameoContentDeRegistered(ICameoContent c)
        {
            var liveVideoCameoContent = c as ILiveVideoCameoContent;
            if (liveVideoCameoContent != null)
            {
                InstanceId key = liveVideoCameoContent.CameoDisplayable.InstanceId;

                Counter counter;
                // Content that was never counted is skipped, and keys are removed at zero, so a
                // count never drops below zero.
                if (subscriptions.TryGetValue(key, out counter))
                {
                    counter.Count--;
                    if (counter.Count == 0)
                    {
                        subscriptions.Remove(key);
                        stateChangeDispatcher.RemoveObject(StateChangedHandler, liveVideoCameoContent.Camera);
                    }
                }
            }
        }

        private sealed class Counter
        {
            public int Count { get; set; }
        }
    }
}
