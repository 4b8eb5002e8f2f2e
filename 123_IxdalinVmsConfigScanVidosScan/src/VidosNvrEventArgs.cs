using System;

namespace Ixdalin.Vms.Config.Scan.VidosScan {
    /// <summary>
    /// Result of one scan passed to the RunInvestigation callback. A null DTO means the scan was
    /// refused; a DTO with a non-empty ErrorReason means the data may be incomplete.
    /// </summary>
    public class VidosNvrEventArgs : EventArgs {
        private readonly VidosNvrDTO vidosNvrDataTransferObject;
        private readonly string errorReason;
        private readonly VidosScanMode vidosScanMode;

        public VidosNvrEventArgs(VidosNvrDTO avidosNvrDTO, string aerrorReason, VidosScanMode ascanMode) {
            vidosNvrDataTransferObject = avidosNvrDTO;
            errorReason = aerrorReason;
            vidosScanMode = ascanMode;
        }

        /// <summary>
        /// Attempts to retrieve the VidosNvrDTO that the instance was created with.
        /// <see cref="VidosNvrDataObject"/>
        /// </summary>
        /// <param name="dto"><see cref="VidosNvrDTO"/> object to receive the value</param>
        /// <returns>True if operation succeeded (value retrieved) and False otherwise</returns>
        public bool TryGetVidosNvrDataTransferObject(out VidosNvrDTO dto) {
            // The out value is assigned on both paths, null on false, as an out parameter
            // requires.
            dto = vidosNvrDataTransferObject;
            if (dto != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the VidosScanMode.
        /// </summary>
        public VidosScanMode VidosScanMode {
            get { return vidosScanMode; }
        }

        /// <summary>
        /// Gets the error reason when creation of the VidosNvrDataObject was not possible.
        /// </summary>
        public string ErrorReason {
            get { return errorReason; }
        }
    }
}
