/*
 * Identifies one monitor pane in an AMG matrix by its row, column and pane position, and lets
 * callers walk the matrix from that pane. Equality and hashing use the AMG id together with the
 * three coordinates, so a position matches any IAmgMonitorPosition that holds the same values.
 * PositionList follows the matrix's GetNextDisplayPosition chain.
 */
using Ixdalin.Vms.Core;
using System;
using System.Collections.Generic;


namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    class AmgDisplayPosition : IAmgMonitorPosition
    {
        public AmgServerMatrix Amg { get; }

        public int Row { get; }
        public int Col { get; }
        public int PanePosition { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is IAmgMonitorPosition pos))
            {
                return false;
            }

            // Equality works across implementations because only interface members of the other
            // position are read.
            return AmgId.Equals(pos.AmgId) && Row.Equals(pos.Row) && Col.Equals(pos.Col) && PanePosition.Equals(pos.PanePosition);
        }

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares, so equal positions get equal
            // hashes.
            return AmgId.GetHashCode() ^ Row.GetHashCode() ^ Col.GetHashCode() ^ PanePosition.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}, Row: {1}, Col {2}, QuadPos {3}", GetType().Name, Row, Col, PanePosition);
        }

        internal AmgDisplayPosition(AmgServerMatrix amg, int row, int col, int panePosition)
        {
            Amg = amg;
            Row = row;
            Col = col;
            PanePosition = panePosition;
        }

        internal AmgDisplayPosition(IAmgMonitorPosition pos, AmgList amgList)
            : this(amgList.FindAmgMatrix(pos.AmgId), pos.Row, pos.Col, pos.PanePosition)
        { }

        public Guid AmgId => Amg.Properties.Id;

        public IEnumerable<IAmgMonitorPosition> PositionList
        {
            get
            {
                // Starts after this position, so this position itself is not yielded, and ends
                // when the matrix returns null. The matrix is asked for each step only as the
                // caller enumerates.
                for (var pos = Amg.GetNextDisplayPosition(this); pos != null; pos = Amg.GetNextDisplayPosition(pos))
                {
                    yield return pos;
                }
            }
        }

    }
}
