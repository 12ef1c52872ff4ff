using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ALMETO.Core;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Implements a base for async command. It controls when a command can execute and invokes template methods within. Relatively low level but has 2 points of extensibility.
    /// </summary>
    public abstract class AsyncCommandBase : CommandBase, INotifyPropertyChanged
    {
        /// <summary>
        /// This is protected and reassignable, so a derived constructor may replace it; the field
        /// must be set before any property setter runs.
        /// </summary>
        protected PropertyNotifier PropertyNotifier;

        /// <summary>
        /// Initializes the command.
        /// </summary>
        public AsyncCommandBase()
        {
            // The blacklist must exist before the observer is built, because the observer
            // subscribes to this exact collection instance.
            CommandParallelBlackList = new ObservableCollection<AsyncCommandBase>();
            PropertyNotifier = new PropertyNotifier(RaisePropertyChanged);
            // Each command added to the blacklist gets its own property observer, built by the
            // factory below, that reports its IsExecuting changes.
            _blackListObserver = new CollectionItemObserver<ObservableCollection<AsyncCommandBase>, AsyncCommandBase>(
                CommandParallelBlackList, BlackListItemObserverFactory);
            // A command added or removed while it executes changes the count too.
            CommandParallelBlackList.CollectionChanged += (s, e) => OnBlackListItemIsExecutingChanged(null);
        }

        private bool _isExecuting;

        /// <summary>
        /// Determines whether this instance is being executed.
        /// </summary>
        public bool IsExecuting
        {
            get { return _isExecuting; }
            protected set { PropertyNotifier.SetAndRaiseIfNecessary(ref _isExecuting, value, OnIsExecutingChanged); }
        }

        /// <summary>
        /// Executed when <see cref="IsExecuting"/> changes, re-evaluates <see cref="CommandBase.CanExecuteChanged"/>. If extensions are implemented and override this, they should probably call base.OnIsExecutingChanged last unless they really know what they are doing.
        /// </summary>
        /// <param name="oldValue">The old value of <see cref="IsExecuting"/>.</param>
        /// <param name="newValue">The new value of <see cref="IsExecuting"/>.</param>
        protected virtual void OnIsExecutingChanged(bool oldValue, bool newValue)
        {
            RaiseCanExecuteChanged();
        }
        #region CommandParallelBlackList

        private int _blackListIsExecutingCount;
        private CollectionItemObserver<ObservableCollection<AsyncCommandBase>, AsyncCommandBase> _blackListObserver;

        /// <summary>
        /// Gets an observable collection of commands which must not be executing when this command can execute.
        /// </summary>
        public ObservableCollection<AsyncCommandBase> CommandParallelBlackList { get; private set; }
        #endregion

        /// <summary>
        /// Determines whether this instance can execute the command for the specified parameter.
        /// </summary>
        /// <param name="parameter">The command parameter. Shouldn't really be used if not needed.</param>
        /// <returns>True if parameter is valid and in current state the command can execute.</returns>
        public override bool CanExecute(object parameter)
        {
            // The command is blocked while it runs itself or while at least one blacklisted
            // command runs.
            return
                // self check
                !IsExecuting
                // blacklist check
                && _blackListIsExecutingCount == 0;
        }

        /// <summary>
        /// Executes the command for the specified parameter.
        /// </summary>
        /// <param name="parameter">The command parameter. Shouldn't really be used if not needed.</param>
        public sealed override async void Execute(object parameter)
        {
            // Setting this first raises CanExecuteChanged, so a second Execute from the UI is
            // refused while this run is pending.
            IsExecuting = true;
            Exception error = null;
            Task task = null;
            try
            {
                // A throw from GetTask itself is caught here just like a faulted task, so both
                // reach OnFinish as the error.
                task = GetTask(parameter);
                // A null task counts as finishing at once without error.
                if (task != null) await task;
            }
            catch (Exception e)
            {
                error = e;
            }
            // OnFinish always runs before IsExecuting drops, so its handlers still see the command
            // as executing, and an exception thrown from OnFinish would leave IsExecuting stuck at
            // true.
            OnFinish(parameter, task, error);
            IsExecuting = false;
        }

        /// <summary>
        /// Gets a task. Invoked within command execution, after set <see cref="IsExecuting"/> to true.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="ICommand.Execute"/> is invoked. Can be used.</param>
        /// <returns>The parallel task to be awaited.</returns>
        protected abstract Task GetTask(object parameter);

        /// <summary>
        /// Executes after the task gets awaited by <see cref="GetTask"/> and <see cref="IsExecuting"/> is set to true. Extensions can implement <see cref="CommandBase.CanExecuteChanged"/> raise handlers here. Note that <paramref name="error"/> does not have to always indicate success or failure. You are free to fully control the success criterion.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="ICommand.Execute"/> is invoked. Can be used.</param>
        /// <param name="task">Task attained by invoking <see cref="GetTask"/>. May contain result.</param>
        /// <param name="error">Exception that occurred during either invocation of <see cref="GetTask"/> or the task itself.</param>
        protected virtual void OnFinish(object parameter , Task task, Exception error)
        {
            
        }

    #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, e);
        }
       #endregion

        /// <summary>
        /// At least one command is required; the extra ones are optional and added in order.
        /// </summary>
        public void AddToBlacklist(AsyncCommandBase command, params AsyncCommandBase[] extraCommands)
        {
            CommandParallelBlackList.Add(command);

            foreach (var extraCommand in extraCommands)
            {
                CommandParallelBlackList.Add(extraCommand);
            }
        }

        private PropertyObserver<AsyncCommandBase> BlackListItemObserverFactory(AsyncCommandBase item)
        {
            var observer = new PropertyObserver<AsyncCommandBase>(item);
            observer.RegisterHandler(n => n.IsExecuting, OnBlackListItemIsExecutingChanged);
            return observer;
        }

        /// <summary>
        /// This keeps a count of blacklisted commands now executing, counted anew from the
        /// blacklist at each change.
        /// </summary>
        void OnBlackListItemIsExecutingChanged(AsyncCommandBase item)
        {
            var wasZero = _blackListIsExecutingCount == 0;

            _blackListIsExecutingCount = CommandParallelBlackList.Count(n => n.IsExecuting);

            // CanExecuteChanged is raised only when the count crosses zero, for example going from
            // 0 to 1 or from 1 to 0, and not when it moves from 1 to 2.
            if (wasZero && _blackListIsExecutingCount != 0 || !wasZero && _blackListIsExecutingCount == 0) RaiseCanExecuteChanged();
        }
    }
}
