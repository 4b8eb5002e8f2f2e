/*
 * Sets the contract between a wizard host and its pages. The wizard hands out pages in order and
 * builds their views. A page reports whether it may be left forward or backward. Entering,
 * leaving, finishing and cancelling are passed as event-args objects that handlers may change.
 * WizardPageViewModel is the base page: it holds the title, description and index, raises
 * PropertyChanged when a subclass changes an Allow flag, and relays enter and leave to its OnEnter
 * and OnLeave subscribers. Subclasses override InvokeEnter to do their own work first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard
{
    public enum WizardMoveDirection
    {
        Forward,
        Backward
    }

    public enum LeavePageAction
    {
        Proceed,
        ProceedWithWarning,
        Cancel
    }

    public class EnterPageEventArgs : EventArgs
    {
        public EnterPageEventArgs(WizardMoveDirection direction)
        {
            Direction = direction;
        }

        public WizardMoveDirection Direction { get; private set; }
    }

    /// <summary>Leaving a page: a handler may refuse (Cancel) or ask for confirmation (ProceedWithWarning) with a message.</summary>
    public class LeavePageEventArgs : EventArgs
    {
        public LeavePageEventArgs(WizardMoveDirection direction)
        {
            Direction = direction;
            // Defaults to Proceed, so leaving a page goes ahead when no handler changes it.
            Action = LeavePageAction.Proceed;
        }

        public WizardMoveDirection Direction { get; private set; }
        public LeavePageAction Action { get; set; }
        public string Message { get; set; }
    }

    /// <summary>Finishing or cancelling the wizard: a handler may keep the dialog open (CloseDialog false).</summary>
    public class FinishWizardEventArgs : EventArgs
    {
        /// <summary>
        /// closeDialog is only the starting value; handlers may still change CloseDialog and
        /// DialogResult.
        /// </summary>
        public FinishWizardEventArgs(IWin32Window owner, bool closeDialog, DialogResult dialogResult)
        {
            Owner = owner;
            CloseDialog = closeDialog;
            DialogResult = dialogResult;
        }

        public IWin32Window Owner { get; private set; }
        public bool CloseDialog { get; set; }
        public DialogResult DialogResult { get; set; }
    }

    public interface IWizardPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The page's position in its wizard's list. The wizard uses it to find the pages on either
        /// side.
        /// </summary>
        int PageIndex { get; }
        string Title { get; }
        string Description { get; }
        bool AllowGoForward { get; }
        bool AllowGoBackward { get; }
        void InvokeEnter(EnterPageEventArgs args);
        void InvokeLeave(LeavePageEventArgs args);
    }

    public interface IWizardViewModel : INotifyPropertyChanged
    {
        int PageCount { get; }
        IWizardPageViewModel GetFirstPage();
        IWizardPageViewModel GetNextPage(IWizardPageViewModel page);
        IWizardPageViewModel GetPreviousPage(IWizardPageViewModel page);
        Control CreateView(IWizardPageViewModel page);
        void InvokeFinish(FinishWizardEventArgs args);
        void InvokeCancel(FinishWizardEventArgs args);
    }

    /// <summary>A wizard page: its place (set when added to a wizard), texts and whether it may be left.</summary>
    public class WizardPageViewModel : IWizardPageViewModel
    {
        /// <summary>
        /// Both start true, so a page may be left either way until a subclass clears a flag.
        /// </summary>
        private bool allowGoForward = true;
        private bool allowGoBackward = true;

        public WizardPageViewModel(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<EnterPageEventArgs> OnEnter;
        public event EventHandler<LeavePageEventArgs> OnLeave;

        /// <summary>
        /// Only this assembly sets it. ScanWizardViewModelBase.Add sets it to the list count just
        /// before adding the page.
        /// </summary>
        public int PageIndex { get; internal set; }
        public string Title { get; private set; }
        public string Description { get; private set; }

        public bool AllowGoForward
        {
            get { return allowGoForward; }
            // Every set raises PropertyChanged, even when the value does not change.
            protected set { allowGoForward = value; InvokePropertyChanged("AllowGoForward"); }
        }

        public bool AllowGoBackward
        {
            get { return allowGoBackward; }
            protected set { allowGoBackward = value; InvokePropertyChanged("AllowGoBackward"); }
        }

        public virtual void InvokeEnter(EnterPageEventArgs args)
        {
            OnEnter?.Invoke(this, args);
        }

        public void InvokeLeave(LeavePageEventArgs args)
        {
            // Not virtual, so a page reacts to leaving only through OnLeave subscribers. All
            // handlers share one args object, so the last one to set Action decides.
            OnLeave?.Invoke(this, args);
        }

        protected void InvokePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
