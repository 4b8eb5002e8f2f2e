/*
 * Turns packed integer layout codes into decoder pane geometry and pane counts, and keeps each
 * decoder channel's pane list in step with the largest layout it supports. AdjustPanes sizes the
 * list with GetPanesCount and takes free logical numbers from every channel the broker holds. The
 * file also holds the layout and pane data objects. AuxCommandListModel builds a dome camera's aux
 * command list in three stages: commands configured on the device, then a default table, then
 * empty placeholders up to number 99. It caches the result until Update is called.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Video;
using ObjectRepository.TypeSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// The decoder layouts by name, with the codes of DecoderLayoutCodes.
    /// </summary>
    public enum DecoderLayoutCode
    {
        FullSizeView = 1,
        Quad = 2,
    }

    public static class DecoderLayoutCodes
    {
        /// <summary>
        /// Decoded form of a layout code. For grid layouts, Rows and Columns give the pane grid and
        /// Thumbnails is 0. For thumbnail layouts they give the cell grid, and Thumbnails counts
        /// the panes besides the main one.
        /// </summary>
        private class LayoutInfo
        {
            public ThumbnailOrientation Orientation { get; set; }
            public int Rows { get; set; }
            public int Columns { get; set; }
            public int ExtraColumns { get; set; }
            public int Thumbnails { get; set; }
        }

        private enum ThumbnailOrientation
        {
            TopLeft = 0,
            BottomLeft = 1,
            BottomRight = 2,
            TopRight = 3
        }
        
        public static int SingleView = 1;

        public static int QuadView = 2;

        /// <summary>
        /// A grid code 2 decodes to 2 rows and 2 columns and gives "2x2". A code with 2 thumbnails
        /// gives "1x1, 2".
        /// </summary>
        public static string GetStringRepresentation(int layoutCode)
        {
            var layout = Decode(layoutCode);
            if (layout.Thumbnails == 0)
            {
                return $"{layout.Rows}x{layout.Columns}";
            }

            return $"1x1, {layout.Thumbnails}";
        }

        public static int GetPanesCount(int layoutCode)
        {
            var layout = Decode(layoutCode);
            // Grid layouts use rows times columns, so code 2 gives 4. Thumbnail layouts use the
            // main pane plus the thumbnails, so 5 thumbnails with no extra columns give 6.
            return layout.Thumbnails == 0 ? layout.Rows * layout.Columns : 1 + layout.Thumbnails;
        }

        public static IEnumerable<DecoderPaneInfo> GetDecoderPaneInfos(int layoutCode)
        {
            IEnumerable<DecoderPaneInfo> range = Enumerable.Empty<DecoderPaneInfo>();
            LayoutInfo layoutInfo = Decode(layoutCode);
            if (layoutInfo.Thumbnails == 0)
            {
                double dx = 1.0 / layoutInfo.Columns;
                double dy = 1.0 / layoutInfo.Rows;
                // Panes come out row by row with normalized coordinates. Code 2 (dx = dy = 0.5)
                // yields (0,0), (0.5,0), (0,0.5), (0.5,0.5).
                range = Enumerable.Range(0, layoutInfo.Rows).SelectMany((int r) => Enumerable.Range(0, layoutInfo.Columns), (int r, int c) => new DecoderPaneInfo(c * dx, r * dy, dx, dy));
            }
            else if (layoutInfo.Orientation == ThumbnailOrientation.BottomRight)
            {
                int rows = layoutInfo.Rows;
                double dx = 1.0 / layoutInfo.Columns;
                double dy = 1.0 / layoutInfo.Rows;
                // The main pane covers all rows but the last and the same number of columns. For 5
                // thumbnails the grid is 3x3, so mainSize is 2 and the main pane spans 2/3 by 2/3.
                int mainSize = rows - 1;
                // Order is main pane, then the right-hand strip row by row (ExtraColumns + 1 cells
                // per row beside the main pane), then the full bottom row. For the 3x3 case that
                // is 1 + 2 + 3 = 6 panes, matching GetPanesCount. Thumbnail layouts with any other
                // orientation return the empty sequence set at the start.
                range = Enumerable.Repeat(new DecoderPaneInfo(0.0, 0.0, dx * mainSize, dy * mainSize), 1).Concat(Enumerable.Range(0, mainSize).SelectMany((int r) => Enumerable.Range(0, layoutInfo.ExtraColumns + 1), (int r, int c) => new DecoderPaneInfo((c + mainSize) * dx, r * dy, dx, dy))).Concat(Enumerable.Range(0, layoutInfo.Columns).Select((int c) => new DecoderPaneInfo(c * dx, mainSize * dy, dx, dy)));
            }

            return range;
        }

        /// <summary>
        /// Bit fields: bits 0-3 give the size used for both rows and columns, bits 4-7 the
        /// thumbnail count, bits 8-11 the orientation, and bits 12-15 the extra columns.
        /// </summary>
        private static LayoutInfo Decode(int layoutCode)
        {
            LayoutInfo layoutInfo = new LayoutInfo
            {
                Rows = (layoutCode & 0xF),
                Columns = (layoutCode & 0xF),
                Orientation = (ThumbnailOrientation)((layoutCode >> 8) & 0xF),
                ExtraColumns = ((layoutCode >> 12) & 0xF)
            };
            int thumbnails = (layoutCode >> 4) & 0xF;
            if (thumbnails == 0)
            {
                // In a grid, extra columns widen the grid. Size 2 with 1 extra column gives 2 rows
                // and 3 columns.
                layoutInfo.Columns += layoutInfo.ExtraColumns;
            }
            else
            {
                // The cell grid side is half the thumbnail count, rounded up. For 5 thumbnails and
                // 1 extra column: sizeSum 3, Columns 4, Rows 3, Thumbnails 5 + 3 = 8, and the pane
                // list has 1 + 4 + 4 = 9 entries.
                int sizeSum = (thumbnails + 1) / 2;
                layoutInfo.Columns = sizeSum + layoutInfo.ExtraColumns;
                layoutInfo.Rows = sizeSum;
                layoutInfo.Thumbnails = thumbnails + sizeSum * layoutInfo.ExtraColumns;
            }

            return layoutInfo;
        }
    }

    [DataClass(typeof(VmsPackage))]
    public class DecoderLayoutDataObject : DataObject
    {
        public DecoderLayoutDataObject()
        {
        }

        public DecoderLayoutDataObject(int layoutCode, bool isConfigured)
        {
            LayoutCode = layoutCode;
            IsConfigured = isConfigured;
        }

        /// <summary>
        /// Holds a packed code in the bit layout that DecoderLayoutCodes.Decode reads.
        /// </summary>
        [DataMember]
        public int LayoutCode
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public bool IsConfigured
        {
            get => (bool)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }
    }
    
    public class AuxCommandListModel
    {
        private const string ProtocolName = "Rvision FCB-EX780S";
        private readonly IDomeCamera domeCamera;
        private IList<IAuxCommand> auxCommands;
        /// <summary>
        /// Each entry is a resource display name paired with the code string sent for it. An
        /// entry's array position plus one becomes its command number.
        /// </summary>
        private static readonly Tuple<string, string>[] RvisionFcbEx780SAuxCommands = new Tuple<string, string>[13]
        {
            new Tuple<string, string>(Res.RvisionSonyNirModeOn, "MSG 01 04 01 02"),
            new Tuple<string, string>(Res.RvisionSonyNirModeOff, "MSG 01 04 01 03"),
            new Tuple<string, string>(Res.RvisionSonyAutoNirModeOn, "MSG 01 04 51 02"),
            new Tuple<string, string>(Res.RvisionSonyAutoNirModeOff, "MSG 01 04 51 03"),
            new Tuple<string, string>(Res.RvisionSonyNirIlluminatorOn, "MSG 01 06 14 02"),
            new Tuple<string, string>(Res.RvisionSonyNirIlluminatorOff, "MSG 01 06 14 03"),
            new Tuple<string, string>(Res.RvisionSonyAutoIrisOn, "MSG 01 04 39 00"),
            new Tuple<string, string>(Res.RvisionSonyAutoFocusOn, "MSG 01 04 38 02"),
            new Tuple<string, string>(Res.RvisionSonyManualFocusOn, "MSG 01 04 38 03"),
            new Tuple<string, string>(Res.RvisionSonyToggleAutoManualFoucs, "MSG 01 04 38 10"),
            new Tuple<string, string>(Res.RvisionSonyOrientationNormal, "MSG 01 06 17 02"),
            new Tuple<string, string>(Res.RvisionSonyOrientationInverted, "MSG 01 06 17 03"),
            new Tuple<string, string>(Res.RvisionSonyTriggerWiperCycle, "MSG 01 06 22")
        };

        /// <summary>
        /// Default table used when the protocol does not match and the camera supplies no commands
        /// of its own. It is numbered by position like the table above.
        /// </summary>
        public static readonly Tuple<string, string>[] IxdalinAutodomeAuxCommands = new Tuple<string, string>[57]
        {
            new Tuple<string, string>(Res.ON1, "ON 1"),
            new Tuple<string, string>(Res.OFF1, "OFF 1"),
            new Tuple<string, string>(Res.ON2, "ON 2"),
            new Tuple<string, string>(Res.OFF2, "OFF 2"),
            new Tuple<string, string>(Res.SET101, "SET 101"),
            new Tuple<string, string>(Res.SET102, "SET 102"),
            new Tuple<string, string>(Res.ON9, "ON 9"),
            new Tuple<string, string>(Res.ON18, "ON 18"),
            new Tuple<string, string>(Res.SET100, "SET 100"),
            new Tuple<string, string>(Res.ON8, "ON 8"),
            new Tuple<string, string>(Res.OFF8, "OFF 8"),
            new Tuple<string, string>(Res.ON15, "ON 15"),
            new Tuple<string, string>(Res.ON62, "ON 62"),
            new Tuple<string, string>(Res.SET900, "SET 900"),
            new Tuple<string, string>(Res.ON100, "ON 100"),
            new Tuple<string, string>(Res.OFF100, "OFF 100"),
            new Tuple<string, string>(Res.ON101, "ON 101"),
            new Tuple<string, string>(Res.OFF101, "OFF 101"),
            new Tuple<string, string>(Res.ON50, "ON 50"),
            new Tuple<string, string>(Res.OFF50, "OFF 50"),
            new Tuple<string, string>(Res.ON51, "ON 51"),
            new Tuple<string, string>(Res.OFF51, "OFF 51"),
            new Tuple<string, string>(Res.ON52, "ON 52"),
            new Tuple<string, string>(Res.OFF52, "OFF 52"),
            new Tuple<string, string>(Res.ON53, "ON 53"),
            new Tuple<string, string>(Res.OFF53, "OFF 53"),
            new Tuple<string, string>(Res.ON24, "ON 24"),
            new Tuple<string, string>(Res.OFF24, "OFF 24"),
            new Tuple<string, string>(Res.ON14, "ON 14"),
            new Tuple<string, string>(Res.ON20, "ON 20"),
            new Tuple<string, string>(Res.OFF20, "OFF 20"),
            new Tuple<string, string>(Res.ON47, "ON 47"),
            new Tuple<string, string>(Res.ON66, "ON 66"),
            new Tuple<string, string>(Res.ON999, "ON 999"),
            new Tuple<string, string>(Res.ON997, "ON 997"),
            new Tuple<string, string>(Res.ON3, "ON 3"),
            new Tuple<string, string>(Res.ON4, "ON 4"),
            new Tuple<string, string>(Res.ON43, "ON 43"),
            new Tuple<string, string>(Res.OFF43, "OFF 43"),
            new Tuple<string, string>(Res.ON60, "ON 60"),
            new Tuple<string, string>(Res.OFF60, "OFF 60"),
            new Tuple<string, string>(Res.ON61, "ON 61"),
            new Tuple<string, string>(Res.ON63, "ON 63"),
            new Tuple<string, string>(Res.ON86, "ON 86"),
            new Tuple<string, string>(Res.OFF86, "OFF 86"),
            new Tuple<string, string>(Res.ON30, "ON 30"),
            new Tuple<string, string>(Res.ON44, "ON 44"),
            new Tuple<string, string>(Res.ON11, "ON 11"),
            new Tuple<string, string>(Res.ON42, "ON 42"),
            new Tuple<string, string>(Res.OFF42, "OFF 42"),
            new Tuple<string, string>(Res.ON41, "ON 41"),
            new Tuple<string, string>(Res.ON91, "ON 91"),
            new Tuple<string, string>(Res.ON90, "ON 90"),
            new Tuple<string, string>(Res.OFF90, "OFF 90"),
            new Tuple<string, string>(Res.SET802, "SET 802"),
            new Tuple<string, string>(Res.SET110, "SET 110"),
            new Tuple<string, string>(Res.ON40, "ON 40")
        };

        public int MaxAuxCommands { get; set; }

        /// <summary>
        /// Filters lazily, so each enumeration uses the MaxAuxCommands value current at that time.
        /// </summary>
        public IEnumerable<IAuxCommand> AuxCommands => AllPossibleAuxCommands.Where((IAuxCommand item) => item.Number <= MaxAuxCommands);

        public IEnumerable<IAuxCommand> AllPossibleAuxCommands
        {
            get
            {
                // Builds the list on first access. Update clears it, so the next access rebuilds
                // it from the camera's current commands.
                if (auxCommands == null)
                {
                    CreateAllAuxCommands();
                }

                return auxCommands;
            }
        }

        public AuxCommandListModel(IDomeCamera domeCamera)
        {
            this.domeCamera = domeCamera;
            // For a DVR camera the limit is 0, so AuxCommands leaves out every command numbered 1
            // or higher.
            MaxAuxCommands = (this.domeCamera is IDvrCamera) ? 0 : this.domeCamera.MaxAuxCommands;
        }

        public void Update()
        {
            auxCommands = null;
        }

        private void CreateAllAuxCommands()
        {
            auxCommands = new List<IAuxCommand>();
            HashSet<int> configuredCommands = new HashSet<int>();
            // Device-configured commands come first and reserve their numbers. Two device commands
            // with the same number are both added, because the HashSet only records the number.
            if (domeCamera.AuxCommands != null)
            {
                foreach (IAuxCommand devAux in domeCamera.AuxCommands)
                {
                    int number = devAux.Number;
                    configuredCommands.Add(number);
                    auxCommands.Add(devAux);
                }
            }

            Tuple<string, string>[] defaultAuxCommands;
            // The protocol check ignores case; an empty or missing protocol falls through to the
            // later branches.
            if (!string.IsNullOrEmpty(domeCamera.DomeProtocol) && domeCamera.DomeProtocol.Equals("Rvision FCB-EX780S", StringComparison.OrdinalIgnoreCase))
            {
                defaultAuxCommands = RvisionFcbEx780SAuxCommands;
            }
            else if (TryGetDeviceAuxCommands(out var availableAuxs))
            {
                // Strings supplied by the device serve as both name and code.
                defaultAuxCommands = availableAuxs.Select((string c) => new Tuple<string, string>(c, c)).ToArray();
            }
            else
            {
                defaultAuxCommands = IxdalinAutodomeAuxCommands;
            }

            // The nth default entry gets number n. If the device already configured that number,
            // the entry is dropped rather than shifted. For example, with a device command 2, the
            // default entry 2 is skipped and entry 3 keeps number 3.
            int lastCommandNumber = 0;
            foreach (Tuple<string, string> tuple in defaultAuxCommands)
            {
                lastCommandNumber++;
                if (!configuredCommands.Contains(lastCommandNumber))
                {
                    AuxCommand auxCommand = new AuxCommand();
                    auxCommand.Code = tuple.Item2;
                    auxCommand.Name = tuple.Item1;
                    auxCommand.Number = lastCommandNumber;
                    auxCommands.Add(auxCommand);
                    configuredCommands.Add(lastCommandNumber);
                }
            }

            // The remaining numbers up to 99 become placeholders with no name or code. After the
            // 13-entry table these are 14 to 99, minus any configured numbers. Device numbers
            // above 99 are kept unchanged.
            int maxCommandNumber = 99;

            for (int commandNunber = lastCommandNumber + 1; commandNunber <= maxCommandNumber; ++commandNunber)
            {
                if (!configuredCommands.Contains(commandNunber))
                {
                    AuxCommand auxCommand = new AuxCommand();
                    auxCommand.Number = commandNunber;
                    auxCommands.Add(auxCommand);
                    configuredCommands.Add(commandNunber);
                }
            }
        }

        private bool TryGetDeviceAuxCommands(out IEnumerable<string> auxCommands)
        {
            IDeviceAuxCommandsProvider deviceAuxCommandsProvider = domeCamera as IDeviceAuxCommandsProvider;
            auxCommands = ((deviceAuxCommandsProvider != null) ? deviceAuxCommandsProvider.GetDeviceAuxCommandsCollection() : null);
            // Returns false when the camera is not a provider, returns null, or returns an empty
            // collection. Any enumerates the collection once and the later Select enumerates it
            // again.
            return auxCommands?.Any() ?? false;
        }
    }

    [DataClass(typeof(VmsPackage))]
    public class DecoderPaneDataObject : DataObject
    {
        public DecoderPaneDataObject()
        {
        }

        public DecoderPaneDataObject(int index, int logicalNumber, Guid startupCamera)
        {
            Index = index;
            LogicalNumber = logicalNumber;
            // DecoderPaneHelper passes Guid.Empty here for panes it creates.
            StartupCameraId = startupCamera;
        }

        [DataMember]
        public int Index
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public int LogicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public Guid StartupCameraId
        {
            get => (Guid)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }
    }
    
    public static class DecoderPaneHelper
    {
        public static void AdjustPanes(DecoderChannelDataObject channel, IObjectBroker broker, IEnumerable<int> alreadyAssignedLogicalNumbers)
        {
            // Enumerable.Max throws InvalidOperationException if the channel has no supported
            // layouts.
            int layoutSizeMax = channel.SupportedLayouts.Max((DecoderLayoutDataObject layout) => DecoderLayoutCodes.GetPanesCount(layout.LayoutCode));
            if (layoutSizeMax > channel.Panes.Count)
            {
                // The reserved numbers combine panes of every broker channel, this channel's own
                // panes (which may not be in the broker yet) and the caller's list, so new panes
                // take none of them.
                HashSet<int> overallAssignedLogicalNumbers = GetAllLogicalNumbers(broker, null);
                overallAssignedLogicalNumbers.UnionWith(channel.Panes.Select((DecoderPaneDataObject p) => p.LogicalNumber));
                overallAssignedLogicalNumbers.UnionWith(alreadyAssignedLogicalNumbers);
                // New panes continue the indexes. With 1 existing pane and a largest layout of 4
                // panes, indexes 1, 2 and 3 are added.
                IEnumerable<int> range = Enumerable.Range(channel.Panes.Count, layoutSizeMax - channel.Panes.Count);

                range.ToList().ForEach(delegate(int paneIndex)
                {
                    channel.Panes.Add(new DecoderPaneDataObject(paneIndex, GetNewLogicalNumber(overallAssignedLogicalNumbers), Guid.Empty));
                });
                // Growing and shrinking exclude each other, so returning here skips the shrink
                // step.
                return;
                
            }

            if (layoutSizeMax < channel.Panes.Count)
            {
                // Removes the panes indexed from layoutSizeMax up to the current count. This
                // assumes indexes run 0 to count-1; First throws if an index is missing.
                IEnumerable<int> source = Enumerable.Range(layoutSizeMax, channel.Panes.Count - layoutSizeMax);
                source.ToList().ForEach(delegate(int idx)
                {
                    channel.Panes.Remove(channel.Panes.First((DecoderPaneDataObject pane) => pane.Index == idx));
                });
            }
        }

        private static HashSet<int> GetAllLogicalNumbers(IObjectBroker broker, DecoderPaneDataObject except)
        {
            // Collects the logical numbers of every pane in every DecoderChannelDataObject from
            // the broker, leaving out the pane given as except.
            return new HashSet<int>(from d in broker.GetAllObjects<DecoderChannelDataObject>()
                                    from p in d.Panes
                                    where p != except
                                    select p.LogicalNumber);
        }

        private static int GetNewLogicalNumber(HashSet<int> logicalNumbers)
        {
            // Picks the lowest free number in 1 to 9999 and adds it to the set, so repeated calls
            // stay distinct; with {1,2,4} the calls return 3, then 5. When all are taken,
            // FirstOrDefault gives 0.
            int result = Enumerable.Range(1, 9999).FirstOrDefault((int i) => !logicalNumbers.Contains(i));
            logicalNumbers.Add(result);
            return result;
        }
    }
}
