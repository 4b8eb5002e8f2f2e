/*
 * Carries an ONVIF profile change as the camera's DataObjectId and the profile's AuxCommands. Both
 * values are read at construction and nothing else from the arguments is kept.
 */
using System;
using System.Collections.Generic;

using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    internal class GridOnvifProfileChangedArgs : EventArgs
    {
        public GridOnvifProfileChangedArgs(CameraData camera, OnvifProfileData profile)
        {
            this.AuxCommands = profile.AuxCommands;
            this.CameraDataObjectId = camera.DataObjectId;
        }

        public IEnumerable<string> AuxCommands { get; set; }
        public Guid CameraDataObjectId { get; set; }
    }
}
