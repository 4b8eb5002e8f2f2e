/*
 * Checks that the event definition provider picks, for a new ONVIF encoder, the definition whose
 * manufacturer and model both match, else the one set for the manufacturer alone, else none. Two
 * definitions are added to a broker over a file store in a fresh temporary folder, queried through
 * the provider and then rolled back.
 */
using System;
using System.IO;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.ConfigClientDevices
{
    public class EventDefinitionProviderTests
    {
        [Fact]
        public void New_onvif_encoder_gets_the_definition_of_its_model_else_of_its_manufacturer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "evdef_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var forModel = new OnvifEventDefinitionDataObject { DisplayName = "Acme X1", DefaultForManufacturer = "Acme", DefaultForModel = "X1" };
                    var forAll = new OnvifEventDefinitionDataObject { DisplayName = "Acme", DefaultForManufacturer = "Acme" };
                    broker.Add(forModel);
                    broker.Add(forAll);
                    var provider = new EventDefinitionProvider(broker);

                    // The manufacturer is given in lower case while the definition says "Acme", so
                    // this passes only if the manufacturer comparison ignores case.
                    Assert.Same(forModel, provider.FindDefaultEventDefinition("acme", "X1"));
                    // Model Y2 has no definition of its own, so the manufacturer-wide one, which
                    // has no DefaultForModel, is returned.
                    Assert.Same(forAll, provider.FindDefaultEventDefinition("Acme", "Y2"));
                    // An unknown manufacturer gets null even though model X1 matches, so the model
                    // alone does not select a definition.
                    Assert.Null(provider.FindDefaultEventDefinition("Other", "X1"));
                    // Rolling back keeps both definitions out of the stored file.
                    broker.Transaction.Rollback();
                }
            }
        }
    }
}
