using Ixdalin.HostApplication.Api.Support;
using System;
using System.ComponentModel;
using System.Threading;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Subscribes to IAuthenticationDataProvider.AuthenticationDataAvailable event and then runs executableTasksSequentialRunner.
    /// </summary>
    public class AuthenticationDataProviderEventSubscriber
    {
        private readonly ExecutableTasksSequentialRunner executableTasksSequentialRunner;

        /// <summary>
        /// Creates an instance of AuthenticationDataProviderEventSubscriber with given authenticationDataProvider and executableTasksSequentialRunner
        /// </summary>
        /// <param name="authenticationDataProvider">a system authentication data provider</param>
        /// <param name="executableTasksSequentialRunner">executable tasks sequential runner</param>
        public AuthenticationDataProviderEventSubscriber(IAuthenticationDataProvider authenticationDataProvider,
            ExecutableTasksSequentialRunner executableTasksSequentialRunner)
        {
            if (authenticationDataProvider == null)
            {
                throw new ArgumentNullException("authenticationDataProvider");
            }
            if (executableTasksSequentialRunner == null)
            {
                throw new ArgumentNullException("executableTasksSequentialRunner");
            }

            this.executableTasksSequentialRunner = executableTasksSequentialRunner;

            authenticationDataProvider.AuthenticationDataAvailable += OnAuthenticationDataProviderDataAvailable;
        }

        private void OnAuthenticationDataProviderDataAvailable(object sender, CancelEventArgs e)
        {
            // It is required to run each method in the separate thread to avoid UI hanging-up.
            ThreadPool.QueueUserWorkItem(_ => { this.executableTasksSequentialRunner.Run(); });
        }
    }
}
