using System;
using System.Net.Sockets;

using log4net;

using Ixdalin.Utilities;
using Ixdalin.Configuration;

using Ixdalin.Vms.Core;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting {
    /// <summary>
    /// Wrapper Service to selectabe Remoting Service behaviors
    /// </summary>
    public static class RemotingServiceBehaviorProviderService {

        // all attributes are static to this class!
        private const String ConfigurationSectionGroup = "components";
        private static ILog Logger;

        /// <summary>
        /// Attributes constructor
        /// </summary>
        static RemotingServiceBehaviorProviderService() {
            // The static constructor runs once, on first access to any member; if the section's
            // BehaviorType cannot be resolved or created, the exception surfaces as a
            // TypeInitializationException and the class stays unusable for the process.
            Logger = LogManager.GetLogger(typeof(RemotingServiceBehaviorProviderService));

            string sectionName = String.Format("{0}/{1}", ConfigurationSectionGroup, "remotingService");
            RemotingServiceConfigSection remotingServiceConfigSection = GartevoConfigurationManager.GetSection<RemotingServiceConfigSection>(sectionName) ?? new RemotingServiceConfigSection();

            // Type.GetType returns null for an unknown name, so CreateInstance then throws; the
            // behavior type needs a public parameterless constructor.
            Type behaviorType = Type.GetType(remotingServiceConfigSection.BehaviorType);
            Instance = (IRemotingServiceBehavior)Activator.CreateInstance(behaviorType);
            Instance.Initialize();
        }

        public static IRemotingServiceBehavior Instance { get; private set; }

        /// <summary>
        /// A null behavior is ignored and the current one kept; a non-null one is initialized again
        /// even if it is the same instance.
        /// </summary>
        public static void ChangeBehavior(IRemotingServiceBehavior behavior) {
            if (behavior != null) {
                Instance = behavior;
                Instance.Initialize();
            }
        }

        // Dummy method only called in Init to force initialization of static class in case it was not yet done by anyone else accessing attribute 'Instance'! 
        public static void Init() {
            Logger.Info("RemotingServiceBehaviorProviderService initialized.");
        }
    }
}
