/*
 * Tests XmlBatchLoader against a plug-in list that is written into a fresh temp folder for each
 * test, with TestPlugIn in this assembly recording every load and unload message it receives. Each
 * test builds a list with WriteList, then calls Load, LoadPlugIn, LoadPlugInList or Unload, and
 * checks the recorded calls or the returned paths. The recording state is static and outlives each
 * test instance, so the constructor resets it, and Dispose removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Xunit;

namespace Ixdalin.Tests.RuntimeExtension
{
    /// <summary>
    /// The plug-in the loader finds in this test assembly.
    /// </summary>
    internal class TestPlugIn : EntryPoint
    {
        /// <summary>
        /// Static because Entry makes a new TestPlugIn for every message, so nothing per-instance
        /// survives from load to unload; the test class constructor clears it.
        /// </summary>
        internal static readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Lets a test make OnLoad report failure; it is reset to true before each test.
        /// </summary>
        internal static bool LoadResult = true;

        /// <summary>
        /// Every message creates a fresh instance, so both the load and the unload handler write to
        /// the static list rather than to instance state.
        /// </summary>
        [RxEntryPoint]
        private static bool Entry(Message msg, object data) => new TestPlugIn().ProcessEntryPoint(msg, data);

        protected override bool OnLoad(object data)
        {
            Calls.Add("load");
            return LoadResult;
        }

        protected override bool OnUnload(object data)
        {
            Calls.Add("unload");
            return true;
        }
    }

    public class XmlBatchLoaderTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "rx-" + Guid.NewGuid().ToString("N"));
        private readonly XmlBatchLoader loader = new XmlBatchLoader();

        public XmlBatchLoaderTests()
        {
            Directory.CreateDirectory(folder);
            TestPlugIn.Calls.Clear();
            TestPlugIn.LoadResult = true;
        }

        public void Dispose() => Directory.Delete(folder, true);

        private string WriteList(params string[] assemblies)
        {
            string list = Path.Combine(folder, "PlugIns.xml");
            // Each path becomes one PlugIn element, in argument order, inserted as is, so paths
            // must not contain quotes or XML markup characters.
            string entries = string.Concat(Array.ConvertAll(assemblies, a => "<PlugIn Assembly=\"" + a + "\" />"));
            File.WriteAllText(list, "<?xml version=\"1.0\" encoding=\"utf-8\"?><PlugIns>" + entries + "</PlugIns>");
            return list;
        }

        [Fact]
        public void LoadSendsLoadAndUnloadSendsUnload()
        {
            loader.Load(WriteList(typeof(TestPlugIn).Assembly.Location));
            Assert.Equal(new[] { "load" }, TestPlugIn.Calls);

            loader.Unload();
            // The second Unload checks that unloading an already unloaded batch sends no further
            // unload.
            loader.Unload();
            Assert.Equal(new[] { "load", "unload" }, TestPlugIn.Calls);
        }

        [Fact]
        public void ListResolvesRelativeEntriesAgainstItsFolder()
        {
            string rooted = typeof(TestPlugIn).Assembly.Location;

            // The relative entry is combined with the list's own folder, the rooted entry is kept
            // unchanged, and the order follows the list.
            Assert.Equal(new[] { Path.Combine(folder, "A.dll"), rooted }, loader.LoadPlugInList(WriteList("A.dll", rooted)));
        }

        [Fact]
        public void MissingPlugInStopsTheBatch()
        {
            string list = WriteList("Missing.dll", typeof(TestPlugIn).Assembly.Location);

            Exception e = Assert.ThrowsAny<ApplicationException>(() => loader.Load(list));
            Assert.Contains("Missing.dll", e.Message);
            // No load was recorded although a valid entry follows the missing one, so a missing
            // entry aborts the batch before any later entry is processed.
            Assert.Empty(TestPlugIn.Calls);
        }

        [Fact]
        public void FailedLoadThrowsAndIsNotUnloaded()
        {
            TestPlugIn.LoadResult = false;

            Assert.ThrowsAny<ApplicationException>(() => loader.LoadPlugIn(typeof(TestPlugIn).Assembly.Location));
            loader.Unload();
            // Only the load is recorded, so a plug-in whose load returned false is never sent
            // unload.
            Assert.Equal(new[] { "load" }, TestPlugIn.Calls);
        }
    }
}
