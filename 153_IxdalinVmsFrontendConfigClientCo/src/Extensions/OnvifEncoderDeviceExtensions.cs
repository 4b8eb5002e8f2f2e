/*
 * Adds an extension that builds ONVIF encoder capabilities by passing the encoder to
 * OnvifDeviceFactory after a null check.
 */
using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory;
using ObjectRepository.Packages.Onvif;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions
{
	public static class OnvifEncoderDeviceExtensions
	{
		public static IOnvifEncoderCapabilities CreateCapabilities(this OnvifEncoderDataObject encoder)
		{
			if (encoder == null)
			{
				throw new ArgumentNullException("encoder");
			}

			return OnvifDeviceFactory.CreateOnvifEncoderCapabilities(encoder);
		}
	}
}
