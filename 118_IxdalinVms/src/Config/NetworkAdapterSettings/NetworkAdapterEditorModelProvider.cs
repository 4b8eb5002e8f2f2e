/*
 * Holds one lazily created network adapter editor model and writes the chosen adapter back to the
 * repository. Save copies the adapter id, IPv4 address and name onto the first
 * VideoNetworkDataObject, then raises the menu update event.
 */
using JetBrains.Annotations;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.NetworkAdapter;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;


namespace Ixdalin.Vms.Config.NetworkAdapterSettings
{  
    internal class NetworkAdapterEditorModelProvider : INetworkAdapterEditorModelProvider
    {
        #region Fields

        private NetworkAdapterEditorModel model;
        private readonly IObjectBroker broker;

        #endregion

        #region Ctor

        public NetworkAdapterEditorModelProvider([NotNull] IObjectBroker broker)
        {
            ArgumentGuard.VerifyNullObject(broker, nameof(broker));

            this.broker = broker;
        }
        #endregion
        #region INetworkAdapterEditorModelProvider Members

        /// <summary>
        /// The model is created on first access and reused afterwards, so every caller shares one
        /// instance and its adapter list.
        /// </summary>
        public NetworkAdapterEditorModel Model => this.model ?? (this.model = new NetworkAdapterEditorModel());

        public void Save([NotNull] NetworkAdapterModel model)
        {
            ArgumentGuard.VerifyNullObject(model, nameof(model));

            // Writes go onto the first VideoNetworkDataObject, the same object the command reads
            // the stored adapter id from.
            var netwrokUnit = this.broker.GetFirst<VideoNetworkDataObject>();

            netwrokUnit.NetworkAdapterId = model.AdapterId;
            netwrokUnit.LocalHostIPv4Address = model.LocalHostIPv4Address;
            netwrokUnit.NetworkAdapterName = model.NetworkAdapterName;
            // The update event is raised after all three fields are set, so listeners see the new
            // values.
            MenuProviderFactory.RaiseUpdateEvent();
        }
        #endregion
    }
}
