/*
 * Calls a provider of credential encryption and logs any exception it throws. A critical exception
 * is rethrown; any other exception is turned into a null result.
 */
using System;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using log4net;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    public static class AuthentifierExtensions
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof (AuthentifierExtensions));

        #endregion

        #region Methods

        public static IEncryption FetchUserCredentialsEncryption(this Func<IEncryption> userCredentialsEncryptionProvider)
        {
            try
            {
                return userCredentialsEncryptionProvider();
            }
            catch (Exception e)
            {
                Logger.Warn("Fetching IEncryption threw an Exception.", e);

                // A null provider also fails inside the try and takes this same path. The bare
                // throw keeps the original stack trace.
                if (ExceptionHandler.IsCritical(e))
                {
                    throw;
                }
                return null;
            }
        }

        #endregion
    }
}
