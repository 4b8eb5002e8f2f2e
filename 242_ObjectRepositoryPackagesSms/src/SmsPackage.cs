/*
 * Declares the SMS data package at major version 2, with no install work, a migration step and no
 * branch reintegration.
 */
namespace ObjectRepository.Packages.Sms
{
    using System.Collections.Generic;

    using ObjectRepository;
    using ObjectRepository.TypeSystem;

    [DataPackage(MajorVersion = 2)]
    public class SmsPackage : IDataPackage
    {
        public void Install( ObjectBroker broker )
        {
        }

        public bool Upgrade( MigrationHelper helper, int newMajorVersion )
        {
            // Only an upgrade to version 2 removes every stored GSM and dial-up record; any other
            // version passes unchanged, and true is always returned.
            if( newMajorVersion == 2 )
            {
                // clean up all entries for GSM and Dial-Up
                foreach( GsmDataObject dataObject in helper.Broker[ typeof( GsmDataObject ) ] )
                {
                    helper.Broker.Remove( dataObject );
                }
                foreach( DialUpDataObject dataObject in helper.Broker[ typeof( DialUpDataObject ) ] )
                {
                    helper.Broker.Remove( dataObject );
                }

            }
            return true;
        }

        public bool ReintegrateBranch( MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion )
        {
            // Reintegration is refused: false, with -1 as the resulting version.
            resultingVersion = -1;
            return false;
        }
    }
}
