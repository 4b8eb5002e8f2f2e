/*
 * Performs one scan of a panel on a worker thread and writes the outcome into the shared
 * ScanResult. DoScan connects, identifies the panel and reads its capacities. It then collects
 * areas with their points, outputs, doors and keypad points into local lists, which are stored
 * only if the scan ends uncancelled. Cancellation is a flag checked at several points, and any
 * check that sees it marks the result Canceled. Panel errors become a Failed state with error
 * details, and the panel is handed back to the container at the end, once only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary.DataTypes;
using ErrorCode = Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary.ErrorCode;
using Language = Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary.DataTypes.Language;
using log4net;
using Resource = Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp.Resources.Resource;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp
{
    internal class ScanTask
    {
        #region Private Members

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ScanTask));
        private readonly IIntrusionPanelsContainer panelsContainer;
        /// <summary>
        /// Guards ReleasePanel and HandleError, which both test and use ScanTaskInfo.Panel.
        /// </summary>
        private readonly object syncObject = new object();
        /// <summary>
        /// Written by CancelScan from other threads and read by ScanWasCanceled on the scanning
        /// thread.
        /// </summary>
        private volatile bool scanCanceled;

        #endregion

        #region Public Properties

        public ScanTaskInfo ScanTaskInfo { get; private set; }

        #endregion

        #region Ctor

        public ScanTask(ScanTaskInfo scanTaskInfo, IIntrusionPanelsContainer panelsContainer)
        {
            this.panelsContainer = panelsContainer;
            ScanTaskInfo = scanTaskInfo;
        }

        #endregion

        #region Public Methods

        public void DoScan()
        {
            try
            {
                // Checked before connecting, so a task cancelled while queued never touches the
                // panel.
                if (ScanWasCanceled())
                {
                    return;
                }

                ScanTaskInfo.ScanResult.ScanState = ScanState.Running;

                ScanTaskInfo.Panel.Connect();

                // The panel type and versions from this reply are used only to build the device's
                // display name.
                var whatAreYouResponse = ScanTaskInfo.Panel.Execute<WhatAreYouResponse>(CommandType.WhatAreYou);

                var panelTypeName = String.Format("Type: {0} (Rps v{1} Automation v{2})", whatAreYouResponse.PanelType, whatAreYouResponse.RpsVersion, whatAreYouResponse.AutomationVersion);

                var requestPanelCapacitiesResponse = ScanTaskInfo.Panel.Execute<RequestPanelCapacitiesResponse>(CommandType.RequestPanelCapacities);

                // The device takes the scan id as its own id. Every area, output, door and keypad
                // point below uses it as ParentId, so Device must be set before the Fill methods
                // run.
                ScanTaskInfo.ScanResult.Device = new PanelDevice
                {
                    Id = ScanTaskInfo.ScanResult.ScanId,
                    PanelTypeName = panelTypeName
                };

                if (ScanWasCanceled())
                {
                    return;
                }

                var panelAreas = new List<PanelArea>();
                var panelOutputs = new List<PanelOutput>();
                var panelDoors = new List<PanelDoor>();
                var panelAreaPoints = new List<PanelPoint>();

                FillAreasAndPoints(panelAreas, panelAreaPoints);

                FillOutputs(panelOutputs);

                FillDoors(panelDoors);

                // Keypad points are filled last so they can be checked against the numbers of
                // points already found in areas.
                FillKeypadPoints(panelAreaPoints, requestPanelCapacitiesResponse.NumberOfKeypads);

                // On cancellation inside a Fill method, the scan stops here, so partial lists are
                // not stored and the Cancelled state is kept.
                if (ScanWasCanceled())
                {
                    return;
                }

                ScanTaskInfo.ScanResult.Areas = panelAreas;
                ScanTaskInfo.ScanResult.Points = panelAreaPoints;
                ScanTaskInfo.ScanResult.Outputs = panelOutputs;
                ScanTaskInfo.ScanResult.Doors = panelDoors;

                ScanTaskInfo.ScanResult.ScanState = ScanState.Succeeded;
            }
            catch (PanelConnectionException panelConnectionEx)
            {
                // A connection failure is reported as an authentication error when the exception
                // says authentication failed.
                var scanError = panelConnectionEx.IsAuthenticationFailed ? ScanError.AuthenticationError : ScanError.ConnectionError;
                HandleError(scanError, panelConnectionEx);
            }
            catch (PanelResponseException panelResponseEx)
            {
                HandleError(ScanError.ResponseError, panelResponseEx,
                    string.Format(" Additional info: panel response codes = {0} ({1})", panelResponseEx.ErrorCode, panelResponseEx.Code));
            }
            catch (Exception ex)
            {
                HandleError(ScanError.OtherError, ex);
            }
            finally
            {
                // Runs on success, cancellation and error alike, so the panel is always handed
                // back.
                ReleasePanel();
            }
        }

        public void CancelScan()
        {
            // Only raises the flag; the scan notices it at its next ScanWasCanceled check.
            scanCanceled = true;
        }

        public void ReleasePanel()
        {
            lock (syncObject)
            {
                // A second call finds Panel null and returns, so the panel is released once even
                // when both the worker and ShutDown call this.
                if (ScanTaskInfo == null || ScanTaskInfo.Panel == null)
                {
                    return;
                }

                if (panelsContainer != null)
                {
                    panelsContainer.TryRemoveIntrusionPanel(ScanTaskInfo.Panel);
                    panelsContainer.ResetConnections();
                }

                ScanTaskInfo.Panel = null;
            }
        }

        #endregion

        #region Private

        private void FillAreasAndPoints(ICollection<PanelArea> panelAreas, ICollection<PanelPoint> panelAreaPoints)
        {
            // For each configured area the panel is asked for its text. Each text item adds an
            // area, together with the points in that area as its children.
            var configuredAreas = ScanTaskInfo.Panel.Execute<RequestConfiguredAreasResponse>(CommandType.RequestConfiguredAreas);
            foreach (var area in configuredAreas.AreaMask.GetBits())
            {
                // Cancellation is checked only between areas, so an area already started is
                // finished.
                if (ScanWasCanceled())
                {
                    return;
                }

                // Bit index 0 gives area number 1; the same shift is used for points, outputs and
                // doors.
                var areaNumber = area + 1;

                var areaText = ScanTaskInfo.Panel.Execute<RequestAreaTextResponse, RequestAreaTextCommand>(CommandType.RequestAreaText,
                    new RequestAreaTextCommand { Area = (ushort)areaNumber, Language = Language.Alarm, Option = 0 });

                // Each text item yields its own area with a new id, and the points in the area are
                // requested again for it.
                foreach (var areaTextItem in areaText.Items)
                {
                    if (Logger.IsInfoEnabled)
                    {
                        Logger.InfoFormat("Name of area #{0} = '{1}'", areaNumber, areaTextItem.Name);
                    }

                    var areaId = Guid.NewGuid();
                    panelAreas.Add(new PanelArea
                    {
                        Id = areaId,
                        ParentId = ScanTaskInfo.ScanResult.Device.Id,
                        Name = areaTextItem.Name,
                        Number = areaNumber
                    });

                    var pointsInArea = ScanTaskInfo.Panel.Execute<RequestPointsInAreaResponse, RequestPointsInAreaCommand>(CommandType.RequestPointsInArea,
                        new RequestPointsInAreaCommand { Area = (ushort)areaNumber });

                    foreach (var point in pointsInArea.PointsMask.GetBits())
                    {
                        var pointNumber = point + 1;

                        var pointText = ScanTaskInfo.Panel.Execute<RequestSinglePointTextResponse, RequestPointTextCommand>(CommandType.RequestPointText,
                            new RequestPointTextCommand { Point = (ushort)pointNumber, Language = Language.Alarm, Option = 0 });

                        if (Logger.IsInfoEnabled)
                        {
                            Logger.InfoFormat("Name of point #{0} = '{1}'", pointNumber, pointText.Name);
                        }

                        var pointId = Guid.NewGuid();
                        // Points sit under the area just added, through ParentId set to areaId.
                        panelAreaPoints.Add(new PanelPoint
                        {
                            Id = pointId,
                            ParentId = areaId,
                            Number = pointNumber,
                            Name = pointText.Name
                        });
                    }
                }
            }
        }

        /// <summary>
        /// For keypad i (counting from 0), the i-th entry of the panel's KeypadPointNumbers is
        /// used; a missing entry gives the default 0.
        /// </summary>
        private void FillKeypadPoints(ICollection<PanelPoint> panelAreaPoints, byte numberOfKeypads)
        {
            for (var i = 0; i < numberOfKeypads; i++)
            {
                var keypadPointNumber = ScanTaskInfo.Panel.KeypadPointNumbers.ElementAtOrDefault(i);

                // A keypad point is added only if its number is positive and no area point already
                // has it. With numbers [0, 12] and point 12 already found, neither keypad adds a
                // point and both log a warning.
                if (keypadPointNumber > 0 && panelAreaPoints.All(p => p.Number != keypadPointNumber))
                {
                    // Keypad points keep an empty Guid as id, sit directly under the device, and
                    // are named with a one-based keypad number.
                    panelAreaPoints.Add(new PanelPoint
                    {
                        Id = default(Guid),
                        ParentId = ScanTaskInfo.ScanResult.Device.Id,
                        Number = keypadPointNumber,
                        Name = string.Format(Resource.KeypadName, i+1)
                    });
                }
                else
                {
                    Logger.WarnFormat("Unable to create point#{0} for keypad#{1}", keypadPointNumber, i);
                }
            }
        }

        private void FillOutputs(ICollection<PanelOutput> panelOutputs)
        {
            // Outputs are read in a first request for the lowest configured number, then in
            // option-1 requests that continue from the highest output returned so far.
            var requestConfiguredOutputResponse = ScanTaskInfo.Panel.Execute<RequestConfiguredOutputsResponse>(CommandType.RequestConfiguredOutputs);
            if (ScanWasCanceled())
            {
                return;
            }

            var outputNumbers = new List<int>();
            foreach (int outputIndex in requestConfiguredOutputResponse.AreaMask.GetBits())
            {
                outputNumbers.Add(outputIndex + 1);
            }

            if (!outputNumbers.Any())
            {
                return;
            }

            // Only the lowest and highest configured numbers steer the requests. With outputs 1, 3
            // and 7, the first request is for output 1, and the loop runs while the position is
            // below 7.
            ushort firstOutputNumber = (ushort)outputNumbers.Min();
            ushort lastOutputNumber = (ushort)outputNumbers.Max();

            var requestOutputTextResponse = ScanTaskInfo.Panel.Execute<RequestOutputTextResponse, RequestOutputTextCommand>(CommandType.RequestOutputText,
                new RequestOutputTextCommand() { Output = firstOutputNumber, Language = Language.Alarm, Option = 0 });

            foreach (var item in requestOutputTextResponse.Items)
            {
                // Every name from this first reply is stored under the first output number.
                StoreOutputToCollection(panelOutputs, firstOutputNumber, item.Name);
            }

            while (firstOutputNumber < lastOutputNumber)
            {
                if (ScanWasCanceled())
                {
                    return;
                }

                var requestOutputFormat2Response = ScanTaskInfo.Panel.Execute<RequestOutputTextFormat2Response, RequestOutputTextCommand>(CommandType.RequestOutputText,
                    new RequestOutputTextCommand() { Output = firstOutputNumber, Language = Language.Alarm, Option = 1 });

                if (requestOutputFormat2Response.Items.Any())
                {
                    foreach (var outputItem in requestOutputFormat2Response.Items)
                    {
                        StoreOutputToCollection(panelOutputs, outputItem.Output, outputItem.Name);
                    }

                    // The position moves to the highest output in the reply. The loop ends when a
                    // reply is empty or does not move past the current number, so a reply that
                    // repeats itself cannot keep it running.
                    var highestOutput = requestOutputFormat2Response.Items.Max(o => o.Output);
                    if (highestOutput <= firstOutputNumber)
                    {
                        break;
                    }

                    firstOutputNumber = highestOutput;
                }
                else
                {
                    break;
                }
            }
        }

        private void StoreOutputToCollection(ICollection<PanelOutput> panelOutputs, int outputNumber, string outputName)
        {
            Logger.InfoFormat("Name of output #{0} = '{1}'", outputNumber, outputName);
            panelOutputs.Add(new PanelOutput
            {
                Id = Guid.NewGuid(),
                ParentId = ScanTaskInfo.ScanResult.Device.Id,
                Name = outputName,
                Number = outputNumber
            });
        }

        private void FillDoors(ICollection<PanelDoor> panelDoors)
        {
            var requestConfiguredDoorsResponse = ScanTaskInfo.Panel.Execute<RequestConfiguredDoorsResponse>(CommandType.RequestConfiguredDoors);
            if (ScanWasCanceled())
            {
                return;
            }

            foreach (var door in requestConfiguredDoorsResponse.DoorMask.GetBits())
            {
                var doorNumber = door + 1;
                // The default name is kept when the panel refuses the text request with
                // AccessResponse; any other response error ends the scan as a ResponseError.
                var doorName = string.Format(Resource.DoorName, doorNumber);

                try
                {
                    doorName = ScanTaskInfo.Panel.Execute<RequestDoorTextResponse, RequestDoorTextCommand>(CommandType.RequestDoorText,
                        new RequestDoorTextCommand() { Door = (byte)doorNumber, Language = Language.Alarm }).Name;
                }
                catch (PanelResponseException panelResponseEx)
                {
                    if (panelResponseEx.ErrorCode != ErrorCode.AccessResponse)
                    {
                        throw;
                    }
                }

                var doorId = Guid.NewGuid();

                if (Logger.IsInfoEnabled)
                {
                    Logger.InfoFormat("Name of door #{0} = '{1}'", doorNumber, doorName);
                }

                panelDoors.Add(new PanelDoor
                {
                    Id = doorId,
                    ParentId = ScanTaskInfo.ScanResult.Device.Id,
                    Name = doorName,
                    Number = doorNumber
                });
            }
        }

        /// <summary>
        /// Does nothing once the panel is released or missing, so the state becomes Failed only
        /// while the task still holds its panel.
        /// </summary>
        private void HandleError(ScanError scanError, Exception ex, string additionalExceptionInfo = "")
        {
            lock (syncObject)
            {
                if (ScanTaskInfo == null || ScanTaskInfo.Panel == null || ScanTaskInfo.ScanResult == null)
                {
                    return;
                }

                var errorMessage = String.Format("Error occured while scanning panel {0}:{1}.{2}", ScanTaskInfo.Panel.Host, ScanTaskInfo.Panel.Port, additionalExceptionInfo);

                // Logged at Info level; the same message becomes the ErrorText returned to
                // callers.
                Logger.Info(errorMessage, ex);

                ScanTaskInfo.ScanResult.ScanState = ScanState.Failed;
                ScanTaskInfo.ScanResult.ErrorInfo = new ScanErrorInfo
                {
                    Error = scanError,
                    ErrorText = errorMessage
                };
            }
        }

        /// <summary>
        /// Also sets the state to Canceled whenever it sees the flag, so callers can simply return.
        /// </summary>
        private bool ScanWasCanceled()
        {
            if (!scanCanceled)
            {
                return false;
            }

            ScanTaskInfo.ScanResult.ScanState = ScanState.Canceled;
            return true;
        }

        #endregion
    }
}
