/*
 * A grid view for camera pages that adds events for name and comment edits, recording profile
 * changes and camera lookups, plus a settable ONVIF profile retriever and cache.
 */
using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    internal interface ICameraAndOnvifBase : IGridView
    {
        event EventHandler<GridCameraArgs> ChangeCameraName;
        event EventHandler<GridCameraArgs> ChangeCameraComment;
        event EventHandler<GridOnvifProfileChangedArgs> RecordingProfileChanged;
        event EventHandler<GridFindCameraArgs> FindCamera;
        Controls.IOnvifProfileRetriever OnvifProfileRetriever { get; set; }
        IOnvifVideoProfilesDataCache OnvifVideoProfilesDataCache { get; set; }
    }
}
