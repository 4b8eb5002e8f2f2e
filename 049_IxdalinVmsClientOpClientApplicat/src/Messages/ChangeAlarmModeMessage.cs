/*
 * Carries a request to enter alarm mode, or not, as a mediator message.
 */
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Messages
{
    /// <summary>
    /// Message that requests switching the alarm mode.
    /// </summary>
    public class ChangeAlarmModeMessage : MediatorMessage
    {
        #region Constructor
        public ChangeAlarmModeMessage(bool shallEnterAlarmMode)
        {
            ShallEnterAlarmMode = shallEnterAlarmMode;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set once in the constructor; the property has no setter.
        /// </summary>
        public bool ShallEnterAlarmMode { get; }
        #endregion
    }
}
