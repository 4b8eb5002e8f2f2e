/*
 * Creates the apply feedback dialog by passing every argument through unchanged; each call returns
 * a new instance behind the IApplyFeedbackDialog interface.
 */
using System;
using Ixdalin.Vms.Config.VcsConfigurator.View;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>Makes the apply feedback dialog (<see cref="ApplyFeedBack"/>).</summary>
    public class ApplyFeedbackDialogFactory : IApplyFeedbackDialogFactory
    {
        public IApplyFeedbackDialog Create(string titleFormat, int numberOfDevices, int numberOfUnreachableDevices, string summaryText, Action cancelAction)
        {
            return new ApplyFeedBack(titleFormat, numberOfDevices, numberOfUnreachableDevices, summaryText, cancelAction);
        }
    }
}
