using System.Collections.Generic;
using Ixdalin.Frontend.Framework.Wpf;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.NetworkAdapter
{
    /// <summary>The network adapter dialog's data: the server's adapters and the one the video network uses.</summary>
    public class NetworkAdapterEditorModel
    {
        public List<NetworkAdapterModel> NetworkAdapters { get; } = new List<NetworkAdapterModel>();

        public NetworkAdapterModel SelectedNetworkAdapter { get; set; }
    }

    /// <summary>One network adapter of the server.</summary>
    public class NetworkAdapterModel
    {
        /// <summary>The adapter id of the placeholder entry that asks the user to choose an adapter.</summary>
        public const string StrSelectOne = "Select One";

        public string AdapterId { get; set; }

        public string AdapterType { get; set; }

        public string NetworkAdapterName { get; set; }

        public string LocalHostIPv4Address { get; set; }
    }

    /// <summary>Reads the dialog's model and saves the chosen adapter to the configuration.</summary>
    public interface INetworkAdapterEditorModelProvider
    {
        NetworkAdapterEditorModel Model { get; }

        void Save(NetworkAdapterModel model);
    }

    public interface INetworkAdapterEditorViewModelFactory
    {
        ModelWrapperViewModel<NetworkAdapterEditorModel> CreateNetworkAdapterViewModel(INetworkAdapterEditorModelProvider modelProvider);
    }
}
