/*
 * Describes one camera of a clip mark that is frozen at a UTC time and placed at a cameo position.
 * It is written and read by XmlSerializer as part of ClipMarkExtension, which is why it has a
 * public parameterless constructor and public settable properties.
 */
using System;
using System.Xml.Serialization;
using Ixdalin.Utilities;

namespace ObjectRepository.Packages.Trees
{
    [Serializable]
    public class ClipMarkDecoupledCamera
    {
        public ClipMarkDecoupledCamera()
        {
        }

        public ClipMarkDecoupledCamera(InstanceId instanceId, DateTime frozenTimeUtc, int cameoXPos, int cameoYPos)
        {
            this.CameraServerId = instanceId.ServerId;
            this.CameraObjectId = instanceId.ObjectId;
            this.FrozenTimeUtc = frozenTimeUtc;
            this.CameoXPos = cameoXPos;
            this.CameoYPos = cameoYPos;
        }

        /// <summary>
        /// Marked XmlIgnore because the value is rebuilt from CameraObjectId and CameraServerId on
        /// every get; only those two Guids are stored.
        /// </summary>
        [XmlIgnore]
        public InstanceId CameraInstanceId
        {
            get { return new InstanceId(this.CameraObjectId, this.CameraServerId); }
        }

        public Guid CameraServerId
        {
            get;
            set;
        }

        public Guid CameraObjectId
        {
            get;
            set;
        }

        public DateTime FrozenTimeUtc
        {
            get;
            set;
        }

        public int CameoXPos
        {
            get;
            set;
        }

        public int CameoYPos
        {
            get;
            set;
        }
    }
}
