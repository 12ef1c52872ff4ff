using System;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Command that runs a delegate; without a can-execute delegate it is always enabled.
    /// </summary>
    public class DelegateCommand : CommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public override void Execute(object parameter)
        {
            _execute();
        }

        public void CallRaiseCanExecuteChanged()
        {
            RaiseCanExecuteChanged();
        }
    }
}
