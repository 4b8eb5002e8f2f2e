/*
 * Builds RecoveryAdder instances from a RecoverySection, either read from the application
 * configuration under "recovery" or passed in by the caller. Failure paths fall back to a default
 * adder with one restart after 60000 ms (60 s), a reset period of 0, and no command or reboot
 * message. Each return path therefore yields a non-null adder.
 */
using Ixdalin.Vms.Core.ServiceInstaller.Configuration;
using System.Collections.Generic;
using System;
using System.Configuration;

namespace Ixdalin.Vms.Core.ServiceInstaller
{ 
    class RecoveryAdderFactory
    {
        private readonly Logger logger;

        public RecoveryAdderFactory(Logger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Only ConfigurationErrorsException is caught here; a missing section comes back as null,
        /// and the overload then falls back to the default through its own catch.
        /// </summary>
        public RecoveryAdder CreateRecoveryAdder()
        {
            try
            {
                RecoverySection recoverySection = (RecoverySection)ConfigurationManager.GetSection("recovery");
                return CreateRecoveryAdder(recoverySection);
            }
            catch (ConfigurationErrorsException e)
            {
                this.logger.Error("unable to read configuration: recovery actions have not been installed: " + e.Message);
                return CreateDefaultRecoveryAdder();
            }
        }
        
        public RecoveryAdder CreateRecoveryAdder(RecoverySection section)
        {
            try
            {
                IList<RecoveryAction> recoveryActions = new List<RecoveryAction>();
                // An empty actions list also yields the default, hence the "1 recovery action"
                // message.
                if (section.Actions.Count == 0)
                {
                    logger.Info("configuration read successfully: 1 recovery action will be installed.");
                    return CreateDefaultRecoveryAdder();
                }

                foreach (RecoveryElement action in section.Actions)
                {
                    // Reading Type parses the stored name, so one invalid type makes the whole
                    // section fall back to the default.
                    recoveryActions.Add(new RecoveryAction(action.Type, action.DelayMilliseconds));
                }

                // A missing params element makes this line throw, which again leads to the default
                // adder.
                RecoveryAdder recoveryAdder = new RecoveryAdder(this.logger, recoveryActions, section.Params.FailureCountResetSeconds, section.Params.FailureRunCommand, section.Params.FailureRebootMessage);
                logger.Info("configuration read successfully: " + recoveryActions.Count + " recovery actions will be installed.");
                return recoveryAdder;

            }
            catch (Exception e)
            {
                this.logger.Error("unable to create RecoveryAdder: only default recovery actions will be installed: " + e.Message);
                return CreateDefaultRecoveryAdder();
            }
        }

        public RecoveryAdder CreateDefaultRecoveryAdder()
        {
            return new RecoveryAdder(logger, 
                new RecoveryAction[] {new RecoveryAction(RecoveryActionType.Restart , 60000)}, 
                0, 
                string.Empty, 
                string.Empty);
        }
    }
}
