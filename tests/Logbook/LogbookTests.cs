/*
 * Tests the logbook path from writer wiring to table rows. One test loads a copy of the central
 * server's wiring file into the service provider and checks that the writer module queues nothing
 * before it is started. The other two tests drive the internal log container converter through
 * reflection via Convert. They check how an entry becomes an item row and how its additional data
 * becomes attribute rows keyed by the generated item id. Rows.Cast gives the typed row sequence
 * those assertions need.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.LogBook;
using Ixdalin.Vms.Server.LogBook.Commons;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Xunit;

namespace Ixdalin.Tests.Logbook
{
    public class LogbookTests
    {
        /// <summary>
        /// Calls a method of the converter by name and returns its table. The converter is built
        /// from the event-type and attribute maps, and the named method gets the id map and the
        /// containers.
        /// </summary>
        private static DataTable Convert(string method, IDictionary<string, int> events, IDictionary<string, int> attributes, IDictionary<Guid, long> ids, params LogContainer[] containers)
        {
            // The converter is looked up by full name in the assembly that holds LogBookWriter.
            // Passing true makes a renamed or missing type fail with an exception instead of
            // giving a null type.
            Type converter = typeof(LogBookWriter).Assembly.GetType("Ixdalin.Vms.Server.LogBook.DataLayer.Converters.LogContainerConverter", true);
            object instance = Activator.CreateInstance(converter, events, attributes);
            try
            {
                return (DataTable)converter.GetMethod(method).Invoke(instance, new object[] { ids, containers });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Reflection wraps anything the converter throws in TargetInvocationException, so
                // the inner exception is rethrown. This lets Assert.Throws see the converter's own
                // exception type.
                throw e.InnerException;
            }
        }

        [Fact]
        public void TheCentralServersWiringGivesTheLogbookModuleWhichDropsEntriesUntilStarted()
        {
            // A fresh file name per run, so File.Copy never meets an existing target and
            // concurrent runs do not share a file.
            string wiring = Path.Combine(Path.GetDirectoryName(typeof(LogbookTests).Assembly.Location), "wiring-logbook-" + Guid.NewGuid().ToString("N") + ".xml");
            // The shipped wiring is found four directories above the test assembly's folder, so
            // this depends on the build output layout.
            string shipped = Path.Combine(Path.GetDirectoryName(typeof(LogbookTests).Assembly.Location), "..", "..", "..", "..", "217_CentralServer", "Wiring", "CentralServer.xml");
            File.Copy(shipped, wiring);
            try
            {
                // The stacked configured context provider is set up first; the copied wiring is
                // then pushed as the context that the later GetObject calls resolve from.
                ServiceProviderSetting<StackedConfiguredApplicationContextProvider>.Setup();
                ServiceProviderSetting<StackedConfiguredApplicationContextProvider>.AppContextProvider.PushContext(new[] { wiring });
                var module = ServiceProvider.GetObject<IStartAware>("LogBookWriter");
                var queue = ServiceProvider.GetObject<IQueue<LogContainer>>("LogBookQueue");

                ((ILogBook)module).Write(new LogContainer(DateTime.UtcNow) { EventInterfaceType = "ISystemEvent" });

                Assert.IsType<LogBookWriter>(module);
                // The module was never started, so the entry written just before must not reach
                // the queue.
                Assert.Equal(0, queue.Count);
            }
            finally
            {
                File.Delete(wiring);
            }
        }

        [Fact]
        public void AnEntryBecomesAnItemRowCutToItsColumnsWithTheIdOfItsEventType()
        {
            // The 150-character name and the null user name exercise the cut to column width and
            // the null handling checked below.
            var entry = new LogContainer(new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc))
            {
                EventInterfaceType = "IRelayStateChanged",
                EventName = new string('n', 150),
                Text = "relay 2 closed",
                StateValue = "Closed",
                UserName = null,
                CameraRecording = true,
            };

            // The event-type map gives "IRelayStateChanged" the id 17, which must appear as the
            // row's EventId.
            DataTable items = Convert("Convert", new Dictionary<string, int> { { "IRelayStateChanged", 17 } }, new Dictionary<string, int>(), null, entry);

            DataRow row = Assert.Single(items.Rows.Cast());
            Assert.Equal(17, row["EventId"]);
            // 150 characters in, 100 out: the name is cut to its column's length.
            Assert.Equal(100, ((string)row["EventName"]).Length);
            Assert.Equal("Closed", row["EventStateValue"]);
            // A null user name is stored as an empty string, not as DBNull.
            Assert.Equal(string.Empty, row["UserName"]);
            Assert.Equal(entry.EventGuid, row["EventGuid"]);
            // With no id for the entry's event type, conversion must fail with exactly
            // System.Exception.
            Assert.Throws<Exception>(() => Convert("Convert", new Dictionary<string, int>(), new Dictionary<string, int>(), null, entry));
        }

        [Fact]
        public void AdditionalDataRowsLinkTheGeneratedItemIdAndTheAttributesId()
        {
            var entry = new LogContainer(DateTime.UtcNow);
            entry.AddAdditionalData("LicensePlate", "AB-123");
            var plain = new LogContainer(DateTime.UtcNow);

            // Both entries have an item id, 900 and 901, but only the first carries additional
            // data, so only one row is expected.
            DataTable values = Convert("ConvertAdditionalData", new Dictionary<string, int>(), new Dictionary<string, int> { { "LicensePlate", 3 } },
                new Dictionary<Guid, long> { { entry.EventGuid, 900 }, { plain.EventGuid, 901 } }, entry, plain);

            DataRow row = Assert.Single(values.Rows.Cast());
            // The item id comes from the id map through the entry's EventGuid, and the attribute
            // id 3 comes from the "LicensePlate" mapping.
            Assert.Equal(900L, row["LogbookItemId"]);
            Assert.Equal(3, row["AttributeId"]);
            Assert.Equal("AB-123", row["Value"]);
        }
    }

    internal static class Rows
    {
        /// <summary>
        /// Lazily yields the rows of the non-generic collection in order as typed DataRow values,
        /// so Assert.Single can return a DataRow.
        /// </summary>
        public static IEnumerable<DataRow> Cast(this DataRowCollection rows)
        {
            foreach (DataRow row in rows)
            {
                yield return row;
            }
        }
    }
}
