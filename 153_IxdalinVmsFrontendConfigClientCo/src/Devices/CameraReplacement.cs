/*
 * Checks whether a device now at a VRM encoder's address can stand in for the one saved in the
 * configuration, and re-keys the saved encoder when the VRM reports a different device id.
 * DeviceIsIncompatible is a pure comparison of the real device against the saved values.
 * CheckAndAssignNewVrmDeviceIdToLatestVcsEncoderIfNecessary reloads the encoder from the object
 * repository. It changes the passed instance only if the repository copy still holds the same id.
 */
using System;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices
{
	public class CameraReplacement
	{
		/// <summary>
		/// Replacement devices reporting a software version below this are incompatible.
		/// </summary>
		private Version minimumSoftwareVersion = Version.Parse("5.90");

		public Version MinimumSoftwareVersion
		{
			get { return minimumSoftwareVersion; }
		}

		public bool DeviceIsIncompatible(Guid realDeviceGuid, int realNumberOfVideoInputs, Version realSoftwareVersion, Guid currentlyActivatedVrmDeviceId, Guid latestSavedVrmDeviceId,
			int latestSavedNumberOfVideoInputs)
		{
			// Only judged when the activated and saved ids match and a non-empty, different real
			// id is reported. With 4 saved inputs, a replacement with 4 inputs and version 6.0
			// passes, but one with 2 inputs fails.
			if(currentlyActivatedVrmDeviceId == latestSavedVrmDeviceId &&
				(!realDeviceGuid.Equals(Guid.Empty) &&
				 !realDeviceGuid.Equals(latestSavedVrmDeviceId)))
			{
				if(realNumberOfVideoInputs != latestSavedNumberOfVideoInputs || realSoftwareVersion < MinimumSoftwareVersion)
				{
					return true;
				}
			}

			return false;
		}

		public static void CheckAndAssignNewVrmDeviceIdToLatestVcsEncoderIfNecessary(bool isVrmDevice, Guid realDeviceGuid, VcsEncoderDeviceDataObject latestVcsEncoder)
		{
			if(latestVcsEncoder == null)
			{
				throw new ArgumentNullException("latestVcsEncoder");
			}

			var latestSavedVrmDeviceId = latestVcsEncoder.VrmDeviceId;
			if (isVrmDevice && !realDeviceGuid.Equals(Guid.Empty) && !latestSavedVrmDeviceId.Equals(realDeviceGuid))
			{
				// If the repository copy already holds a different id, the id was changed
				// elsewhere and is left alone.
				var latestReloadedVcsEncoder = ObjectRepositoryAccess.Current.GetObjectById<VcsEncoderDeviceDataObject>(latestVcsEncoder.DataObjectId);
				if (latestReloadedVcsEncoder == null)
				{
					return;
				}

				var latestReloadedVrmDeviceId = latestReloadedVcsEncoder.VrmDeviceId;
				if (latestSavedVrmDeviceId.Equals(latestReloadedVrmDeviceId))
				{
					if (!latestVcsEncoder.VrmAlternativeDeviceIds.Contains(latestSavedVrmDeviceId))
					{
						// VrmDeviceId still equals latestSavedVrmDeviceId here, so the old id is
						// kept once among the alternatives.
						latestVcsEncoder.VrmAlternativeDeviceIds.Add(latestVcsEncoder.VrmDeviceId);
					}

					// A fresh random id is assigned, not realDeviceGuid.
					latestVcsEncoder.VrmDeviceId = Guid.NewGuid();
				}
			}
		}
	}
}
