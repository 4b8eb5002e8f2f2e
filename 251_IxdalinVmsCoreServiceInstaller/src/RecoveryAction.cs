/*
 * Plain data holder pairing a failure action type with the delay in milliseconds before the
 * service manager runs it.
 */
namespace Ixdalin.Vms.Core.ServiceInstaller
{
    public class RecoveryAction
    {
        private RecoveryActionType actionType;
        private int delayMilliseconds;

        public RecoveryAction()
        {

        }

        /// <summary>
        /// The delay is copied as given into the unmanaged action array built by
        /// ServiceFailureActionProvider.
        /// </summary>
        public RecoveryAction(RecoveryActionType actionType, int delay)
        {
            this.actionType = actionType;
            this.delayMilliseconds = delay;
        }

        public RecoveryActionType RecoveryActionType
        {
            get { return this.actionType; }
            set { this.actionType = value; }
        }

        public int DelayMilliseconds
        {
            get { return this.delayMilliseconds; }
            set { this.delayMilliseconds = value; }
        }
    }
}
