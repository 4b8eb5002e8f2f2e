/*
 * Tests the recording settings model that RecordingDataAccessor builds over a broker. Fill adds a
 * Day schedule, profiles Q1 up to Qn, each a proxy with one quality, and a VipX encoder with its
 * camera Gate, whose stream 1 quality is Q1's. It also adds two recording sets: Standard, with one
 * plan for Q1, as Gate's scheduled set, and Night, with one plan for each of the other profiles.
 * The first fact edits and saves the model back through the same accessor; the second only queries
 * it and saves nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.RecordingSettings
{
    /// <summary>The recording settings model (162) as the recording settings page (120) reads, edits and saves it.</summary>
    public class RecordingModelTests
    {
        /// <summary>
        /// The quality and the proxy share the name and are linked both ways, so the model can go
        /// from either to the other.
        /// </summary>
        private static RecordingQualityProxyDataObject Profile(ObjectBroker broker, string name)
        {
            var quality = new RecordingQualityDataObject { DisplayName = name };
            broker.Add(quality);
            var proxy = new RecordingQualityProxyDataObject();
            broker.Add(proxy);
            proxy.DisplayName = name;
            proxy.Qualities.Add(quality);
            quality.QualityProxy = proxy;
            return proxy;
        }

        private static VcsRecordingSetDataObject Set(ObjectBroker broker, string name, RecordingScheduleDataObject schedule, params RecordingQualityProxyDataObject[] qualities)
        {
            var set = new VcsRecordingSetDataObject(name);
            broker.Add(set);
            foreach (var quality in qualities)
            {
                // Each plan records stream 1 on the given schedule with one profile, so a set gets
                // one plan per profile passed.
                var plan = new VcsRecordingPlanDataObject(ChipSet.VipX, schedule) { Recording = RecordingEnum.On, RecordingStream = RecordingStreamEnum.Stream1, RecordingQualityProxy = quality };
                set.Settings.Add(plan);
            }

            return set;
        }

        private static void Fill(ObjectBroker broker, int profiles)
        {
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            var schedule = new RecordingScheduleDataObject { DisplayName = "Day", DisplayColor = System.Drawing.Color.Yellow };
            broker.Add(schedule);
            // Range starting at 1 gives the names Q1 to Qn, so proxies[0] is Q1.
            var proxies = Enumerable.Range(1, profiles).Select(i => Profile(broker, "Q" + i)).ToArray();
            var encoder = new VcsEncoderDeviceDataObject { DisplayName = "Enc", EncoderFamily = ChipSet.VipX };
            broker.Add(encoder);
            var camera = new VcsCameraDataObject(encoder) { DisplayName = "Gate", Stream1Quality = proxies[0].Qualities.First() };
            broker.Add(camera);
            camera.ScheduledRecordingSet = Set(broker, "Standard", schedule, proxies[0]);
            // Night gets every profile but Q1: only Q2 when there are two profiles, Q2 to Q9 when
            // there are nine.
            Set(broker, "Night", schedule, proxies.Skip(1).ToArray());
        }

        /// <summary>
        /// Reading and saving both go through a provider over the same broker.
        /// </summary>
        private static RecordingDataAccessor Accessor(ObjectBroker broker) => new RecordingDataAccessor(new RecordingDataProvider(broker));

        [Fact]
        public void A_cameras_new_quality_and_scheduled_setting_are_saved_into_the_configuration()
        {
            RepositoryFile.Run(b => Fill(b, 2), broker =>
            {
                var accessor = Accessor(broker);
                var models = new RecordingModelAccessor { Model = accessor.GetModel() };
                CameraData gate = models.Model.GetCameraData(CameraPageSelection.None).Single();
                Assert.Equal("Standard", gate.ScheduledSetting.DisplayName);
                gate.Stream1Quality = models.Model.GetQualityData().Single(q => q.DisplayName == "Q2");
                gate.ScheduledSetting = models.Model.GetScheduledSettingsData().Single(s => s.DisplayName == "Night");
                // The changed quality and scheduled setting are written back into the broker the
                // accessor reads from.
                accessor.SaveModel(models.Model);
            }, saved =>
            {
                var camera = saved[typeof(VcsCameraDataObject)].Cast<VcsCameraDataObject>().Single();
                Assert.Equal("Q2", camera.Stream1Quality.QualityProxy.DisplayName);
                Assert.Equal("Night", camera.ScheduledRecordingSet.DisplayName);
            });
        }

        [Fact]
        public void A_scheduled_setting_that_would_give_the_encoder_more_profiles_than_it_holds_is_refused()
        {
            RepositoryFile.Run(b => Fill(b, 9), broker =>
            {
                RecordingDataModel model = Accessor(broker).GetModel();
                CameraData gate = model.GetCameraData(CameraPageSelection.None).Single();
                ScheduledSettingData night = model.GetScheduledSettingsData().Single(s => s.DisplayName == "Night");
                // With Standard, stream 1 and the set's only plan both use Q1, so the encoder
                // holds a single quality.
                Assert.Single(model.GetEncoderQualities(gate, gate.ScheduledSetting, null));
                List<QualityId> withNight = model.GetEncoderQualities(gate, night, null);
                // With Night, its eight profiles Q2 to Q9 plus Q1 on stream 1 make nine distinct
                // qualities.
                Assert.Equal(9, withNight.Count);
                // The setting is refused by the count exceeding MaxAllowedQualities, whose value
                // comes from the model.
                Assert.True(withNight.Count > model.MaxAllowedQualities());
            }, saved => { });
        }
    }
}
