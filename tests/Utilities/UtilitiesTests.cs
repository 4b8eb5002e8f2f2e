/*
 * Tests the small helpers of the utilities namespace, each test creating its own instance so that
 * no state is shared. Most tests push a short input through a helper and compare exact results.
 * The parser and mediator tests supply private subclasses or handlers that record what the helper
 * calls back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Ixdalin.Utilities;
using Xunit;

namespace Ixdalin.Tests.Utilities
{
    public class UtilitiesTests
    {
        [Fact]
        public void InstanceIdComparesByValueAndSurvivesTheBinaryFormatter()
        {
            var objectId = Guid.NewGuid();
            var serverId = Guid.NewGuid();
            var ids = new Dictionary<InstanceId, bool> { { new InstanceId(objectId, serverId), true } };

            Assert.True(ids.ContainsKey(new InstanceId(objectId, serverId)));
            // The same object id with an empty server id is a different key, so both parts take
            // part in equality and hashing.
            Assert.False(ids.ContainsKey(new InstanceId(objectId, Guid.Empty)));
            Assert.True(new InstanceId(Guid.Empty, Guid.Empty) == InstanceId.Empty);

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, ids);
                // Rewound so the formatter reads from the start.
                stream.Position = 0;
                var copy = (Dictionary<InstanceId, bool>)formatter.Deserialize(stream);
                // A key built anew finds its entry in the deserialized dictionary, so value lookup
                // still works on the copy.
                Assert.True(copy[new InstanceId(objectId, serverId)]);
            }
        }

        [Fact]
        public void TraceAccumulatorLetsOneTracePassPerWindowAndCountsTheRest()
        {
            var accumulator = new TraceAccumulator();
            int count;

            // False means the trace may be written. The first call for a key opens its window with
            // nothing counted.
            Assert.False(accumulator.AccumulateTrace("key", TimeSpan.FromHours(1), out count));
            Assert.Equal(0, count);
            // Inside the window, true means the trace is held back; this call and the next are the
            // ones counted later.
            Assert.True(accumulator.AccumulateTrace("key", TimeSpan.FromHours(1), out count));
            Assert.True(accumulator.AccumulateTrace("key", TimeSpan.FromHours(1), out count));
            // Keys have separate windows, so another key's first call passes.
            Assert.False(accumulator.AccumulateTrace("other", TimeSpan.FromHours(1), out count));

            // Once the window is over the trace passes again and reports what was held back.
            Assert.False(accumulator.AccumulateTrace("key", TimeSpan.Zero, out count));
            // The count of 2 is the two held-back calls for this key; the call for the other key
            // is not included.
            Assert.Equal(2, count);
        }

        [Fact]
        public void ProgressHelperMapsStepsAndSubRangesToPercent()
        {
            var reported = new List<int>();
            var steps = new ProgressHelper(4, reported.Add);
            // With 4 steps, one Proceed reports 1 of 4, which is 25 percent.
            steps.Proceed();
            var percent = new ProgressHelper(100, reported.Add);
            // The sub-range maps its own 0 to 100 onto 20 to 98, so 50 becomes 20 + 0.5 × 78 = 59.
            percent.GetSubRangeDelegate(20, 98)(50);

            Assert.Equal(new[] { 25, 59 }, reported);
        }

        [Fact]
        public void CsvFileReadsBackWhatItWritesAndStopsWhenALineIsRejected()
        {
            var text = new StringWriter();
            CsvFile.Write(text, new[] { "Name", "Address" });
            // One cell holds a comma and the other holds quotes; both must be escaped for the row
            // to read back as two cells.
            CsvFile.Write(text, new[] { "Site, north", "say \"hi\"" });
            var bytes = Encoding.UTF8.GetBytes("skipped line\r\n" + text);

            string[] header;
            Dictionary<int, string[]> data;
            Assert.True(CsvFile.Read(new MemoryStream(bytes), "f.csv", ',', 1, out header, out data, (cells, file, line) => true));
            Assert.Equal(new[] { "Name", "Address" }, header);
            Assert.Equal(new[] { "Site, north", "say \"hi\"" }, data[3]);

            Assert.False(CsvFile.Read(new MemoryStream(bytes), "f.csv", ',', 1, out header, out data, (cells, file, line) => line != 3));
        }

        [Fact]
        public void UrlSplitsProtocolHostAndPort()
        {
            var url = new Url("rcpp://192.168.0.10:1756/path");
            Assert.Equal("rcpp", url.Protocol);
            // NetworkAddress keeps host and port together and leaves out the path.
            Assert.Equal("192.168.0.10:1756", url.NetworkAddress);
            Assert.Equal("192.168.0.10", url.Host);
            Assert.Equal(1756, url.Port);

            // With no port in the text, Port is null.
            Assert.Null(new Url("192.168.0.10").Port);
        }

        /// <summary>
        /// Records what the base parser hands over. The letters l and r are appended to Flags, f
        /// stores its argument and any other letter returns false. Usage keeps the message the base
        /// reports for a bad argument.
        /// </summary>
        private class Options : CmdLineParserBase
        {
            public string Flags = "";
            public string File;
            public string BadArgMsg;

            protected override bool ProcessArg(string arg, int nArg) => true;

            protected override bool ProcessOption(char opt, string optArg)
            {
                switch (opt)
                {
                    case 'l':
                    case 'r':
                        Flags += opt;
                        // A non-empty argument given with l or r is passed to YetAnotherArgument,
                        // whose result decides success.
                        return string.IsNullOrEmpty(optArg) || YetAnotherArgument(optArg);
                    case 'f':
                        File = optArg;
                        return true;
                    default:
                        return false;
                }
            }

            protected override bool FinalArgCheck(int countArgs) => true;

            protected override void Usage(string badArgMsg) => BadArgMsg = badArgMsg;
        }

        [Fact]
        public void CmdLineParserTakesClusteredFlagsAndSeparateValuesAndRejectsUnknownOptions()
        {
            var options = new Options();
            // -lr is a cluster of two flags, so Flags becomes lr; -f takes the next word as its
            // value.
            Assert.True(options.Parse(new[] { "-lr", "-f", "config.gartevo" }));
            Assert.Equal("lr", options.Flags);
            Assert.Equal("config.gartevo", options.File);

            var bad = new Options();
            // The unknown letter makes ProcessOption return false, so Parse fails and Usage
            // receives a non-null message.
            Assert.False(bad.Parse(new[] { "-x" }));
            Assert.NotNull(bad.BadArgMsg);
        }

        [Fact]
        public void CommandLineReadsNamedBooleans()
        {
            // The first element is the program name. /name:value is read as given, a bare /name
            // counts as true, and a missing name gives the supplied default.
            var commandLine = new CommandLine(new[] { "App.exe", "/IsSingleInstance:false", "/debug" });
            Assert.False(commandLine.ArgumentAsBool("IsSingleInstance", true));
            Assert.True(commandLine.ArgumentAsBool("debug", false));
            Assert.True(commandLine.ArgumentAsBool("missing", true));
        }

        private class Receiver : IMessageHandler<string>
        {
            public readonly List<string> Received = new List<string>();

            public void HandleMessage(string message) => Received.Add(message);
        }

        [Fact]
        public void MediatorDeliversOnlyToHandlersOfThePublishedType()
        {
            var mediator = new Mediator();
            var receiver = new Receiver();
            mediator.Subscribe(receiver);

            mediator.Publish("alarm");
            // An int is published that no string handler accepts, so only the string is received.
            mediator.Publish(42);

            Assert.Equal(new[] { "alarm" }, receiver.Received);
        }
    }
}
