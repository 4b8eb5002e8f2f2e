/*
 * Reads the first VcsStreamCodecSettingsDataObject from the broker and wraps it in a
 * VideoStreamCodecSettings. If none is found, it throws UninitializedRepositoryException naming
 * that type.
 */
using System;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.CodecSettings
{
    public class GlobalVideoCodecSettingsAccessor : IGlobalVideoCodecSettingsAccessor
    {
        private readonly ObjectBroker broker;

        public GlobalVideoCodecSettingsAccessor(ObjectBroker broker)
        {
            if (broker == null)
                throw new ArgumentNullException("broker");

            this.broker = broker;
        }

        public IVideoStreamCodecSettings GetGlobalCodecSettings()
        {
            // The as cast gives null if the returned object is not a
            // VcsStreamCodecSettingsDataObject, so that case also ends in the exception below.
            var vcsStreamCodecSettings =
                broker[typeof(VcsStreamCodecSettingsDataObject)].GetFirst() as VcsStreamCodecSettingsDataObject;
            if (vcsStreamCodecSettings == null)
            {
                throw new UninitializedRepositoryException(
                    typeof(VcsStreamCodecSettingsDataObject).Name,
                    "missing Object in repository");
            }
            return new VideoStreamCodecSettings(vcsStreamCodecSettings);
        }
    }
}
