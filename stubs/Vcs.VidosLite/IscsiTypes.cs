// Stand-in for the iSCSI storage types of Vcs.VidosLite (Ixdalin.StoreManagerUI.ISCSIDeviceType and
// Vcs.VidosLite.ConfigManager.Resources.Iscsi): the types the configuration manager supports, with the name stored
// in the configuration (DbType) and the one shown (GuiName). The numbers are the minor numbers of the stored
// storage types (ObjectRepository StorageTypeIScsi); 0 is "Other".
using System.Collections.Generic;
using Vcs.VidosLite.ConfigManager.Resources.Iscsi;

namespace Ixdalin.StoreManagerUI
{
    public enum ISCSIDeviceType
    {
        ISCSI_DEVICE_UNSUPPORTED_TYPE = -1,
        Other = 0,
        ESeriesMain = 1,
        ESeriesStandby = 2,
        EbracketMain = 3,
        EbracketStandby = 4,
        ExpansionUnitMain = 5,
        ExpansionUnitStandby = 6,
    }

    internal static class IscsiTypeTable
    {
        internal static readonly Dictionary<ISCSIDeviceType, TypeInfo> Supported = new Dictionary<ISCSIDeviceType, TypeInfo>
        {
            { ISCSIDeviceType.Other, new TypeInfo("other", "Other", TypeFamily.Generic) },
            { ISCSIDeviceType.ESeriesMain, new TypeInfo("E-Series", "E-Series", TypeFamily.ESeries) },
            { ISCSIDeviceType.ESeriesStandby, new TypeInfo("E-Series Standby", "E-Series (standby)", TypeFamily.ESeries) },
            { ISCSIDeviceType.EbracketMain, new TypeInfo("E-Bracket", "E-Bracket", TypeFamily.ESeries) },
            { ISCSIDeviceType.EbracketStandby, new TypeInfo("E-Bracket Standby", "E-Bracket (standby)", TypeFamily.ESeries) },
            { ISCSIDeviceType.ExpansionUnitMain, new TypeInfo("Expansion Unit", "Expansion unit", TypeFamily.ESeries) },
            { ISCSIDeviceType.ExpansionUnitStandby, new TypeInfo("Expansion Unit Standby", "Expansion unit (standby)", TypeFamily.ESeries) },
        };
    }
}

namespace Vcs.VidosLite.ConfigManager.Resources.Iscsi
{
    /// <summary>The kind of storage a type belongs to.</summary>
    public enum TypeFamily
    {
        Generic,
        ESeries,
        Scalar,
    }

    /// <summary>An iSCSI storage type: its name in the stored configuration, its shown name and its family.</summary>
    public class TypeInfo
    {
        public TypeInfo(string dbType, string guiName, TypeFamily typeFamily)
        {
            DbType = dbType;
            GuiName = guiName;
            TypeFamily = typeFamily;
        }

        public string DbType { get; }
        public string GuiName { get; }
        public TypeFamily TypeFamily { get; }
    }
}
