/*
 * Builds, for one dome camera, a list of preset positions covering at least numbers 1 to 99. The
 * camera's own positions come first in their stored order. A generated PredefinedPosition, named
 * through the Res.PredefinedPosition format, follows for each missing number in ascending order.
 * The list is built lazily on first read and cached until Update clears it. PredefinedPositions
 * filters it by PosNr against MaxPredefinedPositions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Used to create a list of PredefinedPositions which always contains all possible 99 positions.
    /// If a camera contains less Positions, the missing one are added automatically.
    /// </summary>
    public class PredefinedPositionListModel
    {
        private readonly IDomeCamera domeCamera;
        private IList<IPredefinedPosition> predefinedPositions;

        public PredefinedPositionListModel(IDomeCamera domeCamera)
        {
            this.domeCamera = domeCamera;
            // Read once here; later changes on the camera are seen only if this property is set
            // again.
            MaxPredefinedPositions = this.domeCamera.MaxPredefinedPositions;
        }

        public int MaxPredefinedPositions { get; set; }

        /// <summary>
        /// Example: with MaxPredefinedPositions 16 and camera positions 3 and 40, this yields 3
        /// from the camera, then generated 1, 2 and 4 to 16; position 40 stays only in
        /// AllPossiblePredefinedPositions.
        /// </summary>
        public IEnumerable<IPredefinedPosition> PredefinedPositions => AllPossiblePredefinedPositions.Where(item => item.PosNr <= MaxPredefinedPositions);

        public IEnumerable<IPredefinedPosition> AllPossiblePredefinedPositions
        {
            get
            {
                if (predefinedPositions == null)
                    CreateAllPredefinedPositions();
                return predefinedPositions;
            }
        }

        public void Update() => predefinedPositions = null;

        private void CreateAllPredefinedPositions()
        {
            predefinedPositions = new List<IPredefinedPosition>();

            var positionsAdded = new HashSet<int>();

            if (domeCamera.PredefinedPositions != null)
            {
                foreach (PredefinedPositionDataObject predefinedPosition in domeCamera.PredefinedPositions)
                {
                    var posNumber = predefinedPosition.PosNr;
                    positionsAdded.Add(posNumber);
                    predefinedPositions.Add(predefinedPosition);
                }
            }


            //add the missing positions up to 99
            for (var i = 1; i <= 99; i++)
            {
                if (positionsAdded.Contains(i))
                    continue;

                var missingPos = new PredefinedPosition
                {
                    PosNr = i,
                    PosName = GetPredefinedPositionName(i)
                };

                predefinedPositions.Add(missingPos);
                positionsAdded.Add(i);
            }
        }

        public static string GetPredefinedPositionName(int number)
        {
            return
                string.Format(
                    Res.PredefinedPosition,
                    number);
        }
    }
}
