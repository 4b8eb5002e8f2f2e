/*
 * Exercises the stacked object container. Object definitions are written as XML to temporary files
 * and pushed as contexts, and objects are then resolved by id or by type. The tests cover
 * constructor injection of values and references, shared versus per-request objects, later
 * contexts overriding earlier ones, and what happens with unknown ids.
 */
using System;
using System.IO;
using Ixdalin.IoC;
using Ixdalin.IoCServiceProvider;
using Xunit;

namespace Ixdalin.Tests.IoC
{
    public interface IClock
    {
        int Value { get; }
    }

    internal class FixedClock : IClock
    {
        // For the IoC container only.
        private FixedClock(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    internal class Greeter
    {
        private Greeter(IClock clock, string text)
        {
            Clock = clock;
            Text = text;
        }

        public IClock Clock { get; }

        public string Text { get; }
    }

    public class ServiceProviderTests
    {
        /// <summary>
        /// Builds the "FullName, AssemblyName" form the definition XML needs to load a type from
        /// this test assembly.
        /// </summary>
        private static string Type<T>() => typeof(T).FullName + ", " + typeof(T).Assembly.GetName().Name;

        private static string Clock(int value) =>
            $"<object id='Clock' type='{Type<FixedClock>()}'><constructor-arg value='{value}'/></object>";

        /// <summary>
        /// With singleton='false', each request yields a new Greeter, while Clock, which lacks that
        /// attribute, is shared. The arguments are matched by name, so their order here differs
        /// from the constructor's.
        /// </summary>
        private const string Greeter =
            "<object id='Greeter' type='Ixdalin.Tests.IoC.Greeter' singleton='false'>" +
            "<constructor-arg name='text' value='hi'/><constructor-arg name='clock' ref='Clock'/></object>";

        /// <summary>
        /// Pushes a definition file named as WiringConfigSection.ObjectDefinitions names it.
        /// </summary>
        private static void Push(StackedApplicationContextProvider provider, string objects)
        {
            string path = Path.Combine(Path.GetTempPath(), "ioc-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'>" + objects + "</objects>");
            provider.PushContext(new[] { "file:///" + path });
            // Deleting the file right after the push relies on PushContext having already read it.
            File.Delete(path);
        }

        [Fact]
        public void ResolvesByNameAndTypeThroughConstructors()
        {
            Push(ServiceProviderSetting<StackedApplicationContextProvider>.Setup(), Clock(42) + Greeter);

            var first = ServiceProvider.GetObject<Greeter>("Greeter");
            var second = ServiceProvider.GetObject<Greeter>("Greeter");

            Assert.NotSame(first, second);
            Assert.Equal("hi", first.Text);
            Assert.Equal(42, first.Clock.Value);
            // Both Greeters receive the same Clock instance, which is also the one a lookup of
            // IClock by type returns.
            Assert.Same(first.Clock, second.Clock);
            Assert.Same(first.Clock, ServiceProvider.GetObject<IClock>());
        }

        [Fact]
        public void LaterContextOverridesEarlier()
        {
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            Push(provider, Clock(1) + Greeter);
            Push(provider, Clock(2));

            Assert.Equal(2, ServiceProvider.GetObject<IClock>("Clock").Value);
            Assert.Equal(2, ServiceProvider.GetObject<IClock>().Value);
            // An earlier context's object is wired from that context and the ones before it.
            Assert.Equal(1, ServiceProvider.GetObject<Greeter>("Greeter").Clock.Value);
        }

        [Fact]
        public void MissingDefinitionFailsClearly()
        {
            Push(ServiceProviderSetting<StackedApplicationContextProvider>.Setup(), Clock(1));

            var e = Assert.Throws<NoSuchObjectDefinitionException>(() => ServiceProvider.GetObject<IClock>("Nope"));
            Assert.Contains("'Nope'", e.Message);
            Assert.False(ServiceProvider.TryGetObject<IClock>("Nope", out _));
            // A lookup by type that matches no definition yields null, unlike the lookup by id,
            // which throws.
            Assert.Null(ServiceProvider.GetObject<Greeter>());
        }
    }
}
