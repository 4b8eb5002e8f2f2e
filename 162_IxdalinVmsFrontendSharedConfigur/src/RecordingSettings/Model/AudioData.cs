/*
 * Holds one audio source's identity and address for the recording settings. An instance counts as
 * empty while its DataObjectId is Guid.Empty, and the constructor ensures this by calling SetNull.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    public class AudioData : IHasDisplayName
    {
        #region Constructors

        public AudioData()
        {
            // A new object therefore reports IsNull as true until a real DataObjectId is assigned.
            SetNull();
        }

        #endregion Constructors

        #region Public Properties

        public string DisplayName { get; set; }

        public Guid DataObjectId { get; set; }

        public string NetworkAddress { get; set; }

        public int InputNumber { get; set; }

        public bool IsVrmAudio { get; set; }

        public bool IsDibosAudio { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override string ToString()
        {
            return DisplayName;
        }

        public void SetNull()
        {
            DisplayName = string.Empty;
            DataObjectId = Guid.Empty;
            NetworkAddress = string.Empty;
            InputNumber = 0;
        }

        public bool IsNull()
        {
            // Only the id decides emptiness, so a blank name or address with a set id still counts
            // as present.
            return DataObjectId.Equals(Guid.Empty);
        }

        #endregion Public Methods
    }
}
