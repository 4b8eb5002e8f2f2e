using System;
using System.Windows.Forms;
using ObjectRepository;

namespace Ixdalin.Vms.Config.VcsConfigurator.View
{
    /// <summary>What a VCS configuration dialog is opened for.</summary>
    public enum VcsConfigDialogMode
    {
        Password
    }

    /// <summary>A VCS configuration dialog of IP devices.</summary>
    public interface IIpConfigDialog
    {
        void ShowDialog();
    }

    /// <summary>Makes the VCS configuration dialog of a mode for the configuration.</summary>
    public interface IIpConfigDialogFactory
    {
        IIpConfigDialog Create(ObjectBroker broker, VcsConfigDialogMode mode);
    }

    /// <summary>
    /// The factory of the VCS configuration dialogs. The dialog of the password mode (the device list that opens
    /// <see cref="Imp.EditPasswords"/>) is in no file, so none can be made.
    /// </summary>
    public class IpConfigDialogFactory : IIpConfigDialogFactory
    {
        public IIpConfigDialog Create(ObjectBroker broker, VcsConfigDialogMode mode)
        {
            throw new NotSupportedException("The VCS configuration dialog of the mode " + mode + " is in no file.");
        }
    }

    /// <summary>Gives the text of a line of the apply feedback from the counts so far.</summary>
    public delegate string ApplyFeedbackTextProviderDelegate(int succeeded, int failed, int unreachable, int notResponding, bool isFinishedOrCanceled);

    /// <summary>Shows the progress and result of an apply on several devices.</summary>
    public interface IApplyFeedbackDialog
    {
        int Failed { get; }

        DialogResult DialogResult { get; }

        void AddItem(bool success);

        void OnOperationsFinished();

        DialogResult ShowDialog();
    }

    /// <summary>Makes the apply feedback dialog.</summary>
    public interface IApplyFeedbackDialogFactory
    {
        IApplyFeedbackDialog Create(string titleFormat, int numberOfDevices, int numberOfUnreachableDevices, string summaryText, Action cancelAction);
    }
}
