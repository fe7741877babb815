/*
 * A command that runs an Action<T> with the command parameter. It can always execute, so its
 * CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace MVVM
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute((T)parameter);
        }
    }
}
