/*
 * Builds the recovery handler from the "recovery" section: the action name picks a terminating
 * handler, and the matching mode wraps it in a type-based or name-based filter over the configured
 * type names.
 */
using Ixdalin.Collections.Functionals;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core.ServiceWiring.Configuration;
using Ixdalin.Vms.Core.ServiceWiring.Handlers;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core.ServiceWiring
{
    public class RecoveryActionFactory
    {
        public IExceptionHandler CreateRecoveryAction()
        {
            RecoverySection section = GartevoConfigurationManager.GetSection<RecoverySection>("recovery");
            IExceptionHandler action = CreateRecoveryAction(section);
            IEnumerable<string> exceptions = CreateExceptionList(section);

            // Only the exact, case-sensitive value "type" selects type matching; "Type" falls
            // through to name matching.
            if (section.Type.Equals("type"))
            {
                return new ExceptionTypeFilter(action, exceptions);
            }

            return new ExceptionNameFilter(action, exceptions);
        }

        private static IExceptionHandler CreateRecoveryAction(RecoverySection section)
        {
            // Matching is case-sensitive; an unrecognised or missing action yields null.
            switch (section.Action)
            {
                case "FailFast":
                    return new FailFastAction();
                case "ProcessKill":
                    return new ProcessKillAction();
                case "Exit":
                    return new ExitAction();
                default:
                    return null;
            }
        }

        private static IEnumerable<string> CreateExceptionList(RecoverySection section)
        {
            // Keeps only each entry's type attribute; the key attribute is not used here.
            return Maps.Map(section.Exceptions, (ExceptionType type) => type.Type);
        }
    }
}
