/*
 * Cameo content service for displayables that carry an ISubProgramOrMonitorWall. WorksWith accepts
 * them, and CreateStream launches the sub-program through the launch service and wraps the
 * returned process proxy in a SubProgramCameoContentStream. CreateContent builds the matching
 * SubProgramCameoContent, and ConnectStream hands the stream to that content so its SetUpContent
 * can embed the process window.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.CameoContent
{
    internal class SubProgramCameoContentService : CameoContentServiceBase
    {
        private readonly ISubProgramsLaunchService subProgramsLaunchService;

        private readonly IAppearanceData appearance;

        public SubProgramCameoContentService(ISubProgramsLaunchService subProgramsLaunchService, IAppearanceData appearance)
        {
            this.subProgramsLaunchService = subProgramsLaunchService;
            this.appearance = appearance;
        }

        public override bool WorksWith(ICameoDisplayable displayable)
        {
            // Extract gives null for displayables that are neither a sub-program nor a monitor
            // wall.
            ISubProgramOrMonitorWall programOrMonitorWall = displayable.Extract<ISubProgramOrMonitorWall>();
            return programOrMonitorWall != null;
        }

        public override ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            ISubProgramOrMonitorWall programOrMonitorWall = displayable.Extract<ISubProgramOrMonitorWall>();
            if (programOrMonitorWall != null)
            {
                // Each call launches a new process through LaunchSubProgram, using the resource's
                // interpreted configuration data.
                return this.GetContentStream(programOrMonitorWall.InterpretResourceData);
            }
            throw new ArgumentException("Invalid displayable. Expecting SubProgramLauncherDataObject or MonitorWallDataObject", nameof(displayable));
        }

        private ICameoContentStream GetContentStream(Dictionary<string, string> applicationConfigData)
        {
            ISubProgramProcessProxy subProgramProcessProxy = this.subProgramsLaunchService.LaunchSubProgram(applicationConfigData);
            return new SubProgramCameoContentStream(subProgramProcessProxy);
        }

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            string displayName = displayable.DisplayName;
            ISubProgramOrMonitorWall programOrMonitorWall = displayable.Extract<ISubProgramOrMonitorWall>();
            if (programOrMonitorWall != null)
            {
                // The display name serves as the title and is formatted into the launching
                // message. The status image is the monitor wall icon when IsMonitorWall is set,
                // otherwise the sub-program icon.
                return new SubProgramCameoContent(displayName, string.Format(Resources.Resources.IDS_LAUNCHING_SUBPROGRAM, displayName), programOrMonitorWall.IsMonitorWall ? Resources.Resources.CB_MonitorWall : Resources.Resources.CB_SubProgram, displayable, this.appearance);
            }
            // Unsupported displayables yield null here, whereas CreateStream throws for them.
            return null;
        }

        /// <summary>
        /// Both casts need the objects this service creates; any other content or stream type
        /// throws InvalidCastException.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
            ((SubProgramCameoContent)content).Stream = (SubProgramCameoContentStream)stream;
        }
    }
}
