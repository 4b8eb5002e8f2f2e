/*
 * Checks that data objects of the Divar, multisite-server and resources packages keep their
 * contents when stored and read back, plus one default value computed without storage.
 * RepositoryFile.Run takes three callbacks: the first fills a broker, the second does nothing
 * here, and the third checks the saved objects, which it looks up by type. Add and Items reach a
 * collection property by its name through reflection, so the tests need no static type for each
 * collection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Ixdalin.Tests.RecordingSettings;
using Ixdalin.Utilities;
using ObjectRepository;
using ObjectRepository.Packages.Divar;
using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.ObjectRepository
{
    /// <summary>Data objects of the repository packages (236, 248), stored in a configuration file and read back.</summary>
    public class PackagesTests
    {
        /// <summary>
        /// Fetches the value of the public property named by collection on the owner's runtime type
        /// and invokes that value's own Add method with the item; a wrong property name makes this
        /// throw.
        /// </summary>
        private static void Add(DataObject owner, string collection, DataObject item)
        {
            object values = owner.GetType().GetProperty(collection).GetValue(owner, null);
            values.GetType().GetMethod("Add").Invoke(values, new object[] { item });
        }

        /// <summary>
        /// Copies the collection into an array so a test can assert with Single that exactly one
        /// item came back.
        /// </summary>
        private static object[] Items(DataObject owner, string collection) =>
            ((IEnumerable)owner.GetType().GetProperty(collection).GetValue(owner, null)).Cast<object>().ToArray();

        [Fact]
        public void A_divar_recorders_relays_and_inputs_are_read_back_under_their_own_names()
        {
            RepositoryFile.Run(broker =>
            {
                // The package assembly is registered before any of its data classes is created or
                // added.
                TypeManager.RegisterPackages(typeof(DivarRecorderDataObject).Assembly);
                var recorder = new DivarRecorderDataObject { DisplayName = "Divar" };
                // The recorder goes into the broker first; the relay and input are then added to
                // its collections.
                broker.Add(recorder);
                Add(recorder, "Relays", new DivarRelayDataObject { DisplayName = "Siren" });
                Add(recorder, "Inputs", new DivarInputDataObject { DisplayName = "Door" });
            }, broker => { }, saved =>
            {
                // Single fails if the saved data holds no recorder or more than one.
                var recorder = saved[typeof(DivarRecorderDataObject)].Cast<DivarRecorderDataObject>().Single();
                Assert.Equal("Siren", Assert.IsType<DivarRelayDataObject>(Items(recorder, "Relays").Single()).DisplayName);
                Assert.Equal("Door", Assert.IsType<DivarInputDataObject>(Items(recorder, "Inputs").Single()).DisplayName);
            });
        }

        [Fact]
        public void A_server_list_columns_default_header_names_its_own_number()
        {
            Assert.Equal("Column 1", ServerListDataObject.DefaultHeaderText(1));
        }

        [Fact]
        public void A_stored_camera_state_still_names_its_camera_when_read_back()
        {
            var camera = new InstanceId(Guid.NewGuid(), Guid.NewGuid());
            string snapshot = "<InstanceId objectId=\"" + camera.ObjectId + "\" serverId=\"" + camera.ServerId + "\"/>";
            // The snapshot is stored as UTF-8 bytes of an InstanceId element that carries the
            // camera's object and server ids; the test expects the read-back state to name the
            // same camera.
            RepositoryFile.Run(broker => broker.Add(new CameraStateResourceDataObject("Entrance", Encoding.UTF8.GetBytes(snapshot), DateTime.UtcNow, null)), broker => { }, saved =>
            {
                var state = saved[typeof(CameraStateResourceDataObject)].Cast<CameraStateResourceDataObject>().Single();
                Assert.Equal(camera, state.InstanceId);
            });
        }
    }
}
