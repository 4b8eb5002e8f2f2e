/*
 * Gives the dialog view models their shared plumbing: a result carrier for dialogs closed with OK
 * or Cancel, property change notification, and a command built from delegates. A view model raises
 * PropertyChanged through OnPropertyChanged, and the command's enabled state is checked again
 * whenever WPF re-queries its commands.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf
{
    /// <summary>
    /// How a dialog of the list was closed: true for OK, false for Cancel.
    /// </summary>
    public class CloseResultEventArgs : EventArgs
    {
        public CloseResultEventArgs(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }

        public bool? DialogResult { get; }
    }

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A command that runs an action, enabled while the condition holds.
    /// </summary>
    internal class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Raises no event of its own; WPF's CommandManager.RequerySuggested decides when bound
        /// controls call CanExecute again, so a property change in a view model does not by itself
        /// refresh the command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no condition, which is the default, the command is always enabled; the OK and
            // Cancel commands of SelectAddressViewModel rely on this.
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
