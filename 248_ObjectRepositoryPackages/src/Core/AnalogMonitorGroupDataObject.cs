/*
 * Models a grid of analog monitor cells. The grid is stored as rows of monitors, and each row and
 * each monitor is found by its stored index rather than by its place in a list. The static helpers
 * create a default group sized to the available decoder channels, attach it under the first
 * structure root, and later detach and remove it. ChangeLayout rebuilds the grid through Create,
 * can carry over the top-left monitors, and clears the decoder channel of each old cell that falls
 * outside the new size. Enumeration, the indexer and Decoders all walk the grid row by row through
 * Monitors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Core
{
    /// <summary>
    /// Represents a group of analog monitors
    /// </summary>
    [DataClass(typeof (AnalogMonitorPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Amg")]
    [InstanceLimit(MaxAmgCount)]
    public class AnalogMonitorGroupDataObject : DeviceDataObject, IEnumerable<AnalogMonitorDataObject>, IAmgDevice, IAssignable
    {
        /// <summary>
        /// The instance limit attribute uses MaxAmgCount, while MaxAmgRowCount and MaxAmgColumCount
        /// give the largest default layout, 5 by 10 cells.
        /// </summary>
        public const int MaxAmgCount = 50;
        public const int MaxAmgColumCount = 10;
        public const int MaxAmgRowCount = 5;

        public AnalogMonitorGroupDataObject()
        {
            // A new group starts with an empty rows collection, so RowCount and ColumnCount are 0
            // until ChangeLayout builds a grid.
            if (Monitors == null)
            {
                // make sure that at least one amg monitor row configuration is available.
                Monitors = new AnalogMonitorRowsCollection();
            }
        }

        /// <summary>
        /// Creates a default amg if none exists.
        /// Also assigns the created decoders to the default amg.
        /// </summary>
        /// <param name="broker">The broker which has the results.</param>
        public static void CreateDefaultAmgAndAssignDecoders(ObjectBroker broker)
        {
            IExtent allAvailableDecodersExtent = broker[typeof (DecoderChannelDataObject)];

            int allAvailableDecodersCount = allAvailableDecodersExtent.Count;
            // Runs only when at least one decoder channel exists and no group exists yet, so a
            // second call after a group has been created does nothing.
            if (allAvailableDecodersCount > 0 && !broker[typeof (AnalogMonitorGroupDataObject)].Exists())
            {
                AnalogMonitorGroupDataObject defaultAmg = CreateDefaultAmg(broker, allAvailableDecodersCount);

                // Decoders are paired with cells in row-major order. With 7 decoders the layout is
                // 2 by 4, the decoders fill cells (0,0) through (1,2), and cell (1,3) stays
                // without a decoder.
                IEnumerator monitorEnum = defaultAmg.GetEnumerator();
                foreach (DecoderChannelDataObject decoder in allAvailableDecodersExtent)
                {
                    // The default layout holds at most 50 cells, so with more decoders the loop
                    // stops at the 51st decoder and the rest stay unassigned.
                    if (!monitorEnum.MoveNext())
                    {
                        break;
                    }

                    AnalogMonitorDataObject monitorRow = monitorEnum.Current as AnalogMonitorDataObject;
                    monitorRow.DecoderChannel = decoder;
                }
            }
        }

        public static AnalogMonitorGroupDataObject CreateDefaultAmg(IObjectBroker broker, int rows, int columns, string displayName = "")
        {
            // A null or empty name falls back to the resource default name.
            if (string.IsNullOrEmpty(displayName))
                displayName = Res.DefaultAmgDisplayName;

            AnalogMonitorGroupDataObject amgDataObject = new AnalogMonitorGroupDataObject();
            amgDataObject.DisplayName = displayName;
            // Passing false builds a fresh grid without copying monitors; a new group has no rows,
            // so the clearing loops in ChangeLayout find nothing to clear.
            amgDataObject.ChangeLayout(rows, columns, false);
            // The group is attached only by adding it to the AmgNodes of the first structure root,
            // and no broker.Add is made here. A structure root must therefore already exist; the
            // package's Install and its version 11 upgrade create one.
            AnalogMonitorGroupStructureDataObject amgStructureDataObject = broker[typeof (AnalogMonitorGroupStructureDataObject)].GetFirst<AnalogMonitorGroupStructureDataObject>();
            amgStructureDataObject.AmgNodes.Add(amgDataObject);
            return amgDataObject;
        }

        public static void Remove(IObjectBroker broker, AnalogMonitorGroupDataObject dataObject)
        {
            // The group is detached from the structure root first and only then removed from the
            // broker.
            AnalogMonitorGroupStructureDataObject amgStructureDataObject = broker[typeof (AnalogMonitorGroupStructureDataObject)].GetFirst<AnalogMonitorGroupStructureDataObject>();
            amgStructureDataObject.AmgNodes.Remove(dataObject);
            broker.Remove(dataObject);
        }

        private static AnalogMonitorGroupDataObject CreateDefaultAmg(ObjectBroker broker, int decoderCount)
        {
            int rows;
            int cols;

            // Each listed count maps to a rows by columns layout with at least that many cells.
            // For example, 13 decoders give 3 by 6 = 18 cells and 37 give 4 by 10 = 40, while any
            // count above 40 gets the 5 by 10 maximum of 50 cells.
            switch (decoderCount)
            {
                case 0:
                    return null; // if there are no decoders there's probably no support for analog monitors after all
                case 1:
                    rows = 1;
                    cols = 1;
                    break;
                case 2:
                    rows = 1;
                    cols = 2;
                    break;
                case 3:
                    rows = 1;
                    cols = 3;
                    break;
                case 4:
                    rows = 1;
                    cols = 4;
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                    rows = 2;
                    cols = 4;
                    break;
                case 9:
                case 10:
                    rows = 2;
                    cols = 5;
                    break;
                case 11:
                case 12:
                    rows = 2;
                    cols = 6;
                    break;
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                    rows = 3;
                    cols = 6;
                    break;
                case 19:
                case 20:
                case 21:
                    rows = 3;
                    cols = 7;
                    break;
                case 22:
                case 23:
                case 24:
                    rows = 3;
                    cols = 8;
                    break;
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                    rows = 4;
                    cols = 8;
                    break;
                case 33:
                case 34:
                case 35:
                case 36:
                    rows = 4;
                    cols = 9;
                    break;
                case 37:
                case 38:
                case 39:
                case 40:
                    rows = 4;
                    cols = MaxAmgColumCount;
                    break;
                default:
                    rows = MaxAmgRowCount;
                    cols = MaxAmgColumCount;
                    break;
            }

            // The chosen layout goes to the public overload, which uses the resource default name
            // because no name is passed.
            return CreateDefaultAmg(broker, rows, cols);
        }

        [DataMember(typeof (WorkstationDataObject))]
        public ValueCollection<WorkstationDataObject> AssignedWorkstations
        {
            // Each read builds a new ValueCollection wrapper over the stored value, with this
            // group as owner.
            get { return new ValueCollection<WorkstationDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        public AnalogMonitorDataObject this[int rowIndex, int columnIndex]
        {
            // Rows and cells are looked up by their stored indices. A missing row makes
            // GetMonitorRow return null, so the call throws NullReferenceException, while a
            // missing column in an existing row returns null.
            get { return Monitors.GetMonitorRow(rowIndex).GetMonitorAtColumn(columnIndex); }
        }

        [DataMember(Binding.Composite)]
        internal AnalogMonitorRowsCollection Monitors
        {
            // Stored as a composite member keyed by this property; the private setter lets only
            // this class swap in a whole new grid.
            get { return (AnalogMonitorRowsCollection) this[MethodInfo.GetCurrentMethod()]; }
            private set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public IEnumerable<DecoderChannelDataObject> Decoders
        {
            get
            {
                // Walks the cells lazily in row-major order and yields only those that have a
                // decoder channel, so the count can be lower than RowCount times ColumnCount.
                foreach (AnalogMonitorDataObject d in this)
                {
                    if (d.DecoderChannel != null)
                    {
                        yield return d.DecoderChannel;
                    }
                }
            }
        }

        #region static methods

        private static AnalogMonitorRowsCollection Create(int rowCount, int columnCount)
        {
            AnalogMonitorRowsCollection amRows = new AnalogMonitorRowsCollection();

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                // The row is added first and then fetched back by index to fill it. Create(2, 3),
                // for example, gives rows 0 and 1, each holding new monitors with column indices 0
                // to 2.
                amRows.SetMonitorRow(rowIndex, new AnalogMonitorRow(rowIndex));
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    amRows.GetMonitorRow(rowIndex).SetMonitorAtColumn(columnIndex, new AnalogMonitorDataObject(columnIndex));
                }
            }
            return amRows;
        }

        #endregion

        #region public methods

        public void ChangeLayout(int rowCount, int columnCount)
        {
            // The public overload keeps the existing monitors in the area shared by the old and
            // new sizes.
            ChangeLayout(rowCount, columnCount, true);
        }

        public void ChangeLayout(int rowCount, int columnCount, bool sizable)
        {
            AnalogMonitorRowsCollection amRows = Create(rowCount, columnCount);

            if (sizable)
            {
                // Only the overlap of the old and new sizes is copied. Going from 3 by 4 to 2 by 6
                // keeps the old monitor objects at rows 0 to 1 and columns 0 to 3, while columns 4
                // and 5 hold new monitors from Create.
                int keepRowsCount = Math.Min(rowCount, Monitors.Rows.Count);
                int keepColumnCount = Math.Min(columnCount, Monitors.ColumnCount);

                // resizable dialogs allows user to decrease the size of the AMG
                // always assign the higher and left AMG monitor configuration
                for (int rows = 0; rows < keepRowsCount; rows++)
                {
                    for (int col = 0; col < keepColumnCount; col++)
                    {
                        // Replaces the new monitor at that column with the old one and its decoder
                        // channel. The old object keeps its ColumnIndex, which equals col, so
                        // lookups in the new row still find it.
                        amRows.GetMonitorRow(rows).SetMonitorAtColumn(col, Monitors.GetMonitorRow(rows).GetMonitorAtColumn(col));
                    }
                }
            }

            // In every old row, cells at or beyond the new column count lose their decoder
            // channel. In the 3 by 4 to 2 by 6 example nothing is cleared here, because no old
            // column index reaches 6.
            for (int removedRow = 0; removedRow < Monitors.Rows.Count; removedRow++)
            {
                for (int rightMost = columnCount; rightMost < Monitors.ColumnCount; rightMost++)
                {
                    Monitors.GetMonitorRow(removedRow).GetMonitorAtColumn(rightMost).DecoderChannel = null;
                }
            }
            // In every old column, cells at or beyond the new row count lose their decoder
            // channel; in the 3 by 4 to 2 by 6 example this clears row 2, columns 0 to 3. A cell
            // that lies both right of and below the new bounds is cleared by both loops, with no
            // further effect.
            for (int removedCol = 0; removedCol < Monitors.ColumnCount; removedCol++)
            {
                for (int bottomMost = rowCount; bottomMost < Monitors.Rows.Count; bottomMost++)
                {
                    Monitors.GetMonitorRow(bottomMost).GetMonitorAtColumn(removedCol).DecoderChannel = null;
                }
            }

            // The loops above read the old grid, so the swap must come last. Old cells inside the
            // new bounds that were not copied, as happens when sizable is false, are dropped with
            // their decoder channel left as it was.
            Monitors = amRows;
        }

        public void Clear()
        {
            // Removes all rows, so RowCount and ColumnCount both become 0 and enumeration yields
            // nothing.
            Monitors.Clear();
        }

        #endregion

        #region properties

        public int ColumnCount
        {
            // The width is taken from row 0 only and is 0 when no row 0 exists.
            get { return Monitors.ColumnCount; }
        }

        public int RowCount
        {
            get { return Monitors.Count; }
        }

        /// <summary>
        /// Yields cells through the indexer in row-major order, so a 2 by 3 grid gives (0,0),
        /// (0,1), (0,2), (1,0), (1,1), (1,2).
        /// </summary>
        IEnumerator<AnalogMonitorDataObject> IEnumerable<AnalogMonitorDataObject>.GetEnumerator()
        {
            // default C# row major order
            for (int row = 0; row < RowCount; row++)
            {
                for (int col = 0; col < ColumnCount; col++)
                {
                    yield return this[row, col];
                }
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one;
            // CreateDefaultAmgAndAssignDecoders walks the grid through this path.
            return ((IEnumerable<AnalogMonitorDataObject>) this).GetEnumerator();
        }

        #endregion

        #region IAmgDevice Members  

        public InstanceId InstanceId
        {
            // Builds a new identifier from this object's Id and ServerId on every read.
            get { return new InstanceId(Id, ServerId); }
        }

        #endregion

        [DataMember]
        public AssignmentState AssignmentState
        {
            // The state is stored as an int and cast back to the enum on read.
            get { return (AssignmentState)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int) value; }
        }
    }
}
