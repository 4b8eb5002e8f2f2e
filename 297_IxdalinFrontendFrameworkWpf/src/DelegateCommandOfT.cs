using System;
using System.Windows.Input;

namespace Ixdalin.Frontend.Framework.Wpf
{
    /// <summary>
    /// A command that runs the given action with the command parameter (as T; default when it is not one).
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter is T value ? value : default(T));
    }
}
