using System;
using System.Windows.Input;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Provides an infrastructure common for (some what more specialised) command operations.
    /// </summary>
    public abstract class CommandBase : ICommand
    {
        /// <summary>
        /// Determines whether this instance can execute the command for the specified parameter.
        /// </summary>
        /// <param name="parameter">The command parameter. Shouldn't really be used if not needed.</param>
        /// <returns>True if parameter is valid and in current state the command can execute.</returns>
        public abstract bool CanExecute(object parameter);

        /// <summary>
        /// Executes the command for the specified parameter.
        /// </summary>
        /// <param name="parameter">The command parameter. Shouldn't really be used if not needed.</param>
        public abstract void Execute(object parameter);

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/> event with supplied arguments.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected void RaiseCanExecuteChanged(EventArgs args)
        {
            // Copying the delegate to a local first means a handler that unsubscribes on another
            // thread between the null check and the call cannot turn the call into a null
            // invocation.
            var handler = CanExecuteChanged;
            if (handler != null) handler(this, args);
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/> event with empty arguments.
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            // This is the overload the command classes use whenever executing state or blacklist
            // state flips, so bound controls re-query CanExecute.
            RaiseCanExecuteChanged(EventArgs.Empty);
        }
    }
}
