/*
 * Resolves the local audio file for an alarm and caches the answer per pair of alarm descriptor
 * key and server id, so the file resource manager is asked at most once per pair. An alarm whose
 * descriptor has no media resource maps to an empty string, which callers treat as having no
 * audio.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.FileResourceMgr;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal class AudioFilePathProvider : IAudioFilePathProvider
    {
        #region Private Fields

        private readonly IFileResourceMgr fileResourceMgr;
        /// <summary>
        /// Empty results are cached too, so a descriptor without sound is not looked up again.
        /// </summary>
        private readonly IDictionary<DescriptorKeyWithServerId, string> alarmSettingId2AudioPath = new Dictionary<DescriptorKeyWithServerId, string>();

        #endregion

        #region Constructors

        private AudioFilePathProvider(IFileResourceMgr fileResourceMgr)
        {
            this.fileResourceMgr = fileResourceMgr;
        }

        #endregion

        #region Public Methods

        public string Path(IAlarmItem alarm)
        {
            string result;
            var descKeyWithServerId = new DescriptorKeyWithServerId(alarm.DescriptorKey, alarm.Id.ServerId);

            if (!alarmSettingId2AudioPath.TryGetValue(descKeyWithServerId, out result))
            {
                Guid mediaResourceId = alarm.Descriptor.MediaResourceId;
                if (mediaResourceId != Guid.Empty)
                {
                    result = fileResourceMgr.GetLocalFilePath(mediaResourceId, alarm.Id.ServerId);
                }
                else
                {
                    result = string.Empty;
                }
                // Reached only after TryGetValue has missed, so Add never meets a duplicate key.
                alarmSettingId2AudioPath.Add(descKeyWithServerId, result);
            }
            return result;
        }
        #endregion
    }
}
