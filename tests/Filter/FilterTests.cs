/*
 * Tests for the filter the factory builds from typed text, and for the text box that raises it.
 * Each blank-separated term must match one of a row's values, and each value is compared by its
 * kind. Quotes keep a phrase together as one term. Text made only of blanks gives no filter. The
 * box reports its filter through FilterChanged and reports none once filtering stops.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ixdalin.Controls;
using Ixdalin.Vms.Filter;
using Xunit;

namespace Ixdalin.Tests.Filter
{
    /// <summary>
    /// The filter the config client's filter boxes make from the typed text (the "FilterFactory" the pages take).
    /// </summary>
    public class FilterTests
    {
        private static readonly IFilterFactory Factory = new FilterFactory();

        /// <summary>
        /// A device row offers three values: the name as a string, the address as an IP address and
        /// the port as an integer, so each term is tested against every kind.
        /// </summary>
        private static FilterValue[] Device(string name, string address, int port)
        {
            return new[]
            {
                new FilterValue(name, ValueDescriptor.StringValue),
                new FilterValue(IPAddress.Parse(address), ValueDescriptor.IPAddressValue),
                new FilterValue(port, ValueDescriptor.IntegerValue),
            };
        }

        [Fact]
        public void Every_term_must_match_some_value_each_by_its_kind()
        {
            IFilter filter = Factory.CreateFilter("door 192.168.");
            Assert.True(filter.Match(Device("Front DOOR contact", "192.168.0.7", 80)));
            Assert.False(filter.Match(Device("Front door contact", "10.192.168.7", 80)));
            Assert.False(filter.Match(Device("Window", "192.168.0.7", 80)));

            // The integer value must equal the whole term: "8080" matches port 8080, but "80" does
            // not, although it is a prefix of "8080".
            Assert.True(Factory.CreateFilter("8080").Match(Device("Cam", "10.0.0.1", 8080)));
            Assert.False(Factory.CreateFilter("80").Match(Device("Cam", "10.0.0.1", 8080)));
        }

        [Fact]
        public void Quotes_keep_blanks_in_a_term_and_an_empty_text_filters_nothing()
        {
            // The quoted phrase is one term containing a blank. "Front gate door" holds both words
            // but not the phrase, so it fails.
            Assert.True(Factory.CreateFilter("\"front door\"").Match(new List<FilterValue> { new FilterValue("Front door", ValueDescriptor.StringValue) }));
            Assert.False(Factory.CreateFilter("\"front door\"").Match(new FilterValue("Front gate door", ValueDescriptor.StringValue)));
            // Text made only of blanks gives a null filter, not a filter that lets every row
            // through.
            Assert.Null(Factory.CreateFilter("   "));
        }

        [Fact]
        public void The_box_raises_the_filter_of_its_text_and_none_when_filtering_stops()
        {
            using (var box = new FilterTextBox { FilterFactory = Factory })
            {
                // Events are recorded in order: setting Text raises the first, which carries a
                // filter, and StopFiltering raises the second, whose TryGetFilter returns false.
                var changes = new List<FilterChangedEventArgs>();
                box.FilterChanged += (s, e) => changes.Add(e);
                box.Text = "door";
                box.StopFiltering();

                IFilter filter;
                Assert.True(changes[0].TryGetFilter(out filter));
                Assert.True(filter.Match(new FilterValue("Door 1", ValueDescriptor.StringValue)));
                Assert.False(changes[1].TryGetFilter(out filter));
            }
        }
    }
}
