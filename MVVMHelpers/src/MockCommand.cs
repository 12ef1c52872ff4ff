using System;
using System.Windows.Input;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a command that can never be executed.
    /// Passing data is not supported.
    /// </summary>
    public class MockCommand : ICommand
    {
        /// <summary>
        /// Gets a value indicating whether a command can currently be executed or not.
        /// Returns <c>false</c>.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return false;
        }

        /// <summary>
        /// This class never raises the event itself. CanExecute is always false, so only a derived
        /// class calling RaiseCanExecuteChanged makes bound controls query it again.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged"/> event if there are any subscribers.
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Dummy Execute.
        /// </summary>
        public void Execute(object parameter)
        { }
    }
}
