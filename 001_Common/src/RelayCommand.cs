/*
 * Wraps delegates as a WPF ICommand; the untyped form adapts parameterless delegates to the
 * generic one by ignoring the parameter. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so the enabled state is refreshed only when WPF requeries.
 */
using System;
using System.Windows.Input;

namespace Common
{
    /// <summary>
    /// A command that calls the given delegates; WPF asks CanExecute again on its requery.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? null : new Func<object, bool>(_ => canExecute()))
        {
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always executable; the parameter is cast to T, so
            // a null parameter for a value-type T throws.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
