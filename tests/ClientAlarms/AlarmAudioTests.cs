/*
 * Runs the client alarm chain up to the audio controller: an object-container XML wires the real
 * alarm service, selection controller, dispatching sink and audio classes to test doubles.
 * Answers<T> builds those doubles as remoting proxies that answer from a fixed name-to-value
 * table, and AudioSetting exposes them as static members the container uses as factories. The test
 * writes a WAV header to a temporary file, starts the application and posts an alarm through the
 * sink. It then polls the controller's private player until a sound appears and checks its length
 * and state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.QuartzLib;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Xunit;

namespace Ixdalin.Tests.ClientAlarms
{
    /// <summary>
    /// Answers the calls of an interface from a table (member name to value); events are accepted and ignored.
    /// </summary>
    public class Answers<T> : RealProxy
    {
        /// <summary>
        /// Keyed by member name with any "get_" prefix removed, so a property and a method share
        /// one kind of entry.
        /// </summary>
        private readonly Dictionary<string, object> answers;

        private Answers(Dictionary<string, object> answers) : base(typeof(T))
        {
            this.answers = answers;
        }

        /// <summary>
        /// The only way to get a proxy; the private constructor binds the table to interface T.
        /// </summary>
        public static T With(Dictionary<string, object> answers) => (T)new Answers<T>(answers).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            string name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
            // Event subscribe and unsubscribe calls return nothing, so code that subscribes works
            // without the table listing them.
            if (name.StartsWith("add_") || name.StartsWith("remove_"))
                return new ReturnMessage(null, null, 0, null, call);
            // Arguments are ignored, and a member missing from the table makes the dictionary
            // indexer throw KeyNotFoundException.
            return new ReturnMessage(answers[name], null, 0, null, call);
        }
    }

    public static class AudioSetting
    {
        /// <summary>
        /// A GUID in the name keeps it unique; this path is what the FileResources fake returns for
        /// GetLocalFilePath, whatever resource is asked for.
        /// </summary>
        public static readonly string SoundFile = Path.Combine(Path.GetTempPath(), "alarm-" + Guid.NewGuid() + ".wav");

        /// <summary>
        /// Every read builds a new proxy, so each container factory call gets its own object with
        /// the same answers.
        /// </summary>
        public static Ixdalin.Vms.Shared.UserService.IUserPermissions Permissions => Answers<Ixdalin.Vms.Shared.UserService.IUserPermissions>.With(new Dictionary<string, object> { { "AlarmProcessing", true } });

        /// <summary>
        /// With RepeatAlarmAudio false, the configuration asks for no repeated alarm sound.
        /// </summary>
        public static IAlarmConfigurationProvider AlarmConfiguration => Answers<IAlarmConfigurationProvider>.With(new Dictionary<string, object> { { "RepeatAlarmAudio", false } });

        public static Ixdalin.Vms.Shared.FileResourceMgr.IFileResourceMgr FileResources => Answers<Ixdalin.Vms.Shared.FileResourceMgr.IFileResourceMgr>.With(new Dictionary<string, object> { { "GetLocalFilePath", SoundFile } });

        /// <summary>
        /// The volume answer is 50.
        /// </summary>
        public static Ixdalin.Vms.Client.OpClient.UserOptions.IUserOptions UserOptions => Answers<Ixdalin.Vms.Client.OpClient.UserOptions.IUserOptions>.With(new Dictionary<string, object> { { "AlarmSoundVolume", 50 } });
    }

    public class AlarmAudioTests
    {
        /// <summary>
        /// Format strings whose {0} takes a class name, giving assembly-qualified names for
        /// implementation types that the test does not reference.
        /// </summary>
        private const string Imp = "Ixdalin.Vms.Client.Services.AlarmServiceImp.{0}, Ixdalin.Vms.Client.Services.AlarmServiceImp";
        private const string Audio = "Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio.{0}, Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio";

        /// <summary>
        /// Produces an object definition with the given id that takes its instance from the named
        /// static member of AudioSetting.
        /// </summary>
        private static string Fake(string id, string member) =>
            $"<object id='{id}' type='{typeof(AudioSetting).FullName}, {typeof(AudioSetting).Assembly.GetName().Name}' factory-method='{member}'/>";

        /// <summary>
        /// An unaccepted alarm with a sound that arrives once the client has started makes the alarm audio
        /// controller play that sound.
        /// </summary>
        [Fact]
        public void NewUnacceptedAlarmWithASoundIsPlayed()
        {
            // A WAV header announcing 5 s of 8 kHz 8-bit mono sound.
            using (var w = new BinaryWriter(File.Create(AudioSetting.SoundFile)))
            {
                // The RIFF size field is 36 bytes of header after it plus the 40000 data bytes.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 40000); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                // 40000 data bytes at the byte rate of 8000 written just above give the 5.0 s
                // duration asserted at the end; no sample data follows.
                w.Write("data".ToCharArray()); w.Write(40000);
            }

            // Here AlarmService gets the selection controller as its first argument, and the sink
            // gets the value 100 and AlarmService in two positions; the audio classes are
            // autowired by constructor.
            string objects =
                $"<object id='App' type='{typeof(TestApplication).FullName}, {typeof(TestApplication).Assembly.GetName().Name}'/>" +
                $"<object id='Monitor' type='{typeof(TestConnectionMonitor).FullName}, {typeof(TestConnectionMonitor).Assembly.GetName().Name}'/>" +
                $"<object id='Mediator' type='{typeof(Mediator).FullName}, {typeof(Mediator).Assembly.GetName().Name}'/>" +
                Fake("Permissions", "Permissions") + Fake("AlarmConfiguration", "AlarmConfiguration") +
                Fake("FileResources", "FileResources") + Fake("UserOptions", "UserOptions") +
                $"<object id='AlarmService' type='{string.Format(Imp, "AlarmService")}'>" +
                "<constructor-arg ref='AlarmSelection'/><constructor-arg ref='App'/>" +
                "<constructor-arg ref='Monitor'/><constructor-arg ref='Mediator'/></object>" +
                $"<object id='AlarmSelection' type='{string.Format(Imp, "AlarmSelectionController")}'>" +
                $"<constructor-arg ref='AlarmServiceProvider'/><constructor-arg ref='App'/></object>" +
                $"<object id='AlarmServiceProvider' type='{string.Format(Imp, "AlarmServiceProvider")}'/>" +
                $"<object id='AlarmSink' type='{string.Format(Imp, "DispatchingAlarmSink")}'>" +
                "<constructor-arg value='100'/><constructor-arg ref='AlarmService'/>" +
                "<constructor-arg ref='App'/><constructor-arg ref='AlarmService'/></object>" +
                $"<object id='AudioFilePathProvider' type='{string.Format(Audio, "AudioFilePathProvider")}' autowire='constructor'/>" +
                $"<object id='AlarmAudioVolumeProvider' type='{string.Format(Audio, "AlarmAudioVolumeProvider")}' autowire='constructor'/>" +
                $"<object id='AlarmAudioController' type='{string.Format(Audio, "AlarmAudioController")}' autowire='constructor'/>";
            string path = Path.Combine(Path.GetTempPath(), "audio-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'>" + objects + "</objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
            // The file is needed only while the pushed context reads it.
            File.Delete(path);

            // Resolved before Start, so the controller already exists when the application raises
            // Started.
            object controller = ServiceProvider.GetObject<object>("AlarmAudioController");
            ServiceProvider.GetObject<TestApplication>().Start();
            // A New alarm is not yet accepted, which the scenario needs for the sound to play.
            var alarm = new Alarm { Id = new InstanceId(Guid.NewGuid(), Guid.NewGuid()), State = AlarmState.New, TriggeringEventTimeUtc = DateTime.UtcNow };
            // Giving the descriptor a media resource is what makes the alarm have a sound; the
            // fake file manager maps any id to SoundFile.
            alarm.Descriptor.MediaResourceId = Guid.NewGuid();
            ServiceProvider.GetObject<IRemotingAlarmSinkOpCl>().OnAlarm(new[] { alarm });

            // The player and its current audio are private, so they are read by reflection.
            object player = controller.GetType().GetField("audioPlayer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            PropertyInfo current = player.GetType().GetProperty("CurrentAudio", BindingFlags.Instance | BindingFlags.NonPublic);
            // Playback starts on another thread, so this polls up to 100 times at 50 ms, about 5
            // s, until a sound appears.
            for (int i = 0; i < 100 && current.GetValue(player) == null; i++) Thread.Sleep(50);
            var audio = (Ixdalin.QuartzLib.Audio)current.GetValue(player);
            // The sound file is deleted before the asserts, so a failing assert does not leave it
            // behind.
            File.Delete(AudioSetting.SoundFile);
            Assert.NotNull(audio);
            Assert.Equal(5.0, audio.Duration);
            Assert.Equal(AudioState.Playing, audio.GetStatus());
        }
    }
}
