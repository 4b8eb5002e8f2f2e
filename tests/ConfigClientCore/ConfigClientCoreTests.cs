/*
 * Checks that the wizard forbids the password characters that separate parts of a connection
 * address, and that scan device categories map to address types, with a category lacking one
 * throwing.
 */
using System;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders;
using Xunit;

namespace Ixdalin.Tests.ConfigClientCore
{
    public class ConfigClientCoreTests
    {
        [Fact]
        public void Wizard_forbids_the_password_characters_that_would_break_a_device_connection_address()
        {
            string forbidden = new ForbiddenPasswordCharsProvider().GetChars();

            // "rcpp://user:pa@ss@host" or "rcpp://user:pa/ss@host" would no longer name the host.
            Assert.Contains('@', forbidden);
            Assert.Contains('/', forbidden);
            // A plain letter stays allowed, so the provider does not simply forbid everything.
            Assert.DoesNotContain('a', forbidden);
        }

        [Fact]
        public void Scanned_device_is_validated_as_the_configured_device_of_its_kind()
        {
            Assert.Equal(AddressTypes.Vrm, DeviceCategory.Vrm.MapToAddressType());
            Assert.Equal(AddressTypes.StreamingGateway, DeviceCategory.Vsg.MapToAddressType());
            Assert.Equal(AddressTypes.LocalStorageDevice, DeviceCategory.VidosNvr.MapToAddressType());
            Assert.Equal(AddressTypes.Encoder, DeviceCategory.Encoder.MapToAddressType());
        }

        [Fact]
        public void Scan_category_without_an_address_kind_is_refused()
        {
            // The Storage category has no address type, and mapping it throws
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => DeviceCategory.Storage.MapToAddressType());
        }
    }
}
