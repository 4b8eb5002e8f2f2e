using System;

namespace Ixdalin.Vms.Config.DeviceConfigExporter
{
    /// <summary>
    /// Immutable record of one exported item: kind, display name and id.
    /// </summary>
    internal class DeviceInfo
    {
        /// <summary>
        /// Member names are written as XML element names after the "gartevo:" prefix, so renaming a
        /// member changes the exported file format.
        /// </summary>
        internal enum DeviceType
        {
            Camera, Relay, Input, VirtualInput, Decoder, Encoder, IntrusionPanelArea, IntrusionPanelDoor, IntrusionPanelPoint, Sequence
        }

        internal DeviceInfo(
            DeviceType type,
            string name,
            Guid id)
        {
            this.type = type;
            this.name = name;
            this.id = id;
        }

        internal DeviceType Type
        {
            get { return type; }
        }

        internal String Name
        {
            get { return name; }
        }

        internal Guid Id
        {
            get { return id; }
        }

        private readonly DeviceType type;
        private readonly string name;
        private readonly Guid id;
    }
}
