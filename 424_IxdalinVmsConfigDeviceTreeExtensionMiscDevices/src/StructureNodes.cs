using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.MiscDevices;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Atm;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.PosBridge;
using ObjectRepository.Packages.Smtp;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The device tree's node of the POS bridges and ATM/DTP adapters; 107 and 100 hang their add menus on it.
    /// </summary>
    public class PosAndAtmMainStructureNode : DeviceTreeStructureNode
    {
        public PosAndAtmMainStructureNode()
            : base(Resources.PosAndAtmNodeName, null, new[] { typeof(PosBridgeDeviceDataObject), typeof(DtpDataObject) })
        {
        }
    }

    /// <summary>
    /// The device tree's node of the e-mail servers; 108 hangs its add menu on it.
    /// </summary>
    public class CommunicationStructureNode : DeviceTreeStructureNode
    {
        public CommunicationStructureNode()
            : base(Resources.CommunicationNodeName, null, new[] { typeof(SmtpDeviceDataObject) })
        {
        }
    }

    /// <summary>
    /// The device tree's node of the DVRs, with 101's adapter menu.
    /// </summary>
    public class DvrStructureNode : DeviceTreeStructureNode
    {
        public DvrStructureNode()
            : base(Resources.DvrNodeName, null, new[] { typeof(DvrServerDeviceDataObject) })
        {
        }
    }

    /// <summary>
    /// The device tree's node of the Allegiant switch, with 098's adapter menu and editor.
    /// </summary>
    public class AllegiantStructureNode : DeviceTreeStructureNode
    {
        public AllegiantStructureNode()
            : base(Resources.AllegiantNodeName, null, new[] { typeof(AllegiantDataObject) })
        {
        }
    }
}
