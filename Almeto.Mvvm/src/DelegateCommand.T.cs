/*
 * Wraps an action and an optional predicate that take a T. CanExecute and Execute cast the object
 * parameter to T before calling them.
 */
using System;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Command that runs a delegate with its parameter cast to <typeparamref name="T"/>.
    /// </summary>
    public class DelegateCommand<T> : CommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            // With no predicate the command is enabled. A parameter of the wrong type throws
            // InvalidCastException, and a null parameter with a value-type T throws
            // NullReferenceException.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public override void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        /// <summary>
        /// Lets the command's owner ask bound controls to query CanExecute again after its state
        /// changes.
        /// </summary>
        public void CallRaiseCanExecuteChanged()
        {
            RaiseCanExecuteChanged();
        }
    }
}
