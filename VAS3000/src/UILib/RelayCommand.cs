// Stand-in for the maker's UILib MVVM helpers, as far as VAS3000 uses them.
using System;
using System.Windows.Input;

namespace UILib
{
    /// <summary>
    /// Runs the given action as a WPF command. When no predicate is given, the command is always
    /// enabled.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF asks CanExecute
            // again after input and focus changes. The class has no call that raises the event
            // itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // For example, a predicate that returns false disables a bound button until the next
            // requery returns true.
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The parameter is cast to T. A parameter of a different type throws
            // InvalidCastException, and a null parameter throws when T is a value type.
            execute((T)parameter);
        }
    }
}
