using System;
using System.Windows.Input;

namespace Ixdalin.Frontend.Framework.Wpf
{
    /// <summary>
    /// A command that runs the given action; it can execute while the given condition holds (always, without one).
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
            : this(execute)
        {
            this.canExecute = canExecute;
        }

        // WPF asks a conditional command again whenever it re-evaluates its commands.
        public event EventHandler CanExecuteChanged
        {
            add { if (canExecute != null) CommandManager.RequerySuggested += value; }
            remove { if (canExecute != null) CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute();

        public void Execute(object parameter) => execute();

        /// <summary>
        /// Tells the bound controls to ask whether the command can execute.
        /// </summary>
        public void RaiseCanExecuteChanged() => CommandManager.InvalidateRequerySuggested();
    }
}
