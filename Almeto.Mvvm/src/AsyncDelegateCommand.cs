using System;
using System.Threading.Tasks;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Provides a default Async command with no command parameter with <typeparamref name="T"/> progress.
    /// </summary>
    /// <typeparam name="T">Type of progress reported by the task.</typeparam>
    public class AsyncDelegateCommand<T> : AsyncCommandBase<T>
    {
        /// <summary>
        /// Initializes the command.
        /// </summary>
        /// <param name="execute">The execution delegate. Receives the progress handler in parameter. Required.</param>
        /// <param name="canExecute">The function determining whether this instance can execute the command for the specified parameter. Optional.</param>
        /// <param name="onProgress">The delegate to execute when task invokes <see cref="IProgress{T}.Report"/>. Optional.</param>
        /// <param name="onFinish">The delegate to execute when task finishes and does not error. Optional.</param>
        /// <param name="onError">The delegate to execute when task finishes and does error. Optional.</param>
        public AsyncDelegateCommand(Func<IProgress<T>, Task> execute, Func<bool> canExecute, Action<T> onProgress,
                                    Action onFinish, Action<Exception> onError)
        {
            // Only canExecute gets a default; a null execute throws when the command runs, and
            // that exception is sent to onError like any other failure.
            _execute = execute;
            _canExecute = canExecute;
            _onProgress = onProgress;
            _onFinish = onFinish;
            _onError = onError;

            // With no predicate given, only the running state and the blacklist decide CanExecute.
            if (_canExecute == null)
                _canExecute = () => true;
        }

        /// <summary>
        /// Determines whether this instance can execute the command for the specified parameter.
        /// </summary>
        /// <param name="parameter">The command parameter. Shouldn't really be used if not needed.</param>
        /// <returns>True if parameter is valid and in current state the command can execute.</returns>
        public override bool CanExecute(object parameter)
        {
            // The base checks run first, so the user predicate is not called while this command or
            // a blacklisted one is running.
            return base.CanExecute(parameter) && _canExecute();
        }

        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Func<bool> _canExecute;

        /// <summary>
        /// Gets a task. Invoked within command execution, after set <see cref="IsExecuting"/> to true. Passes in a progress handler with which you can communicate the progress to whatever background task.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="ICommand.Execute"/> is invoked. Can be used.</param>
        /// <param name="progress">Progress handler. You can report to it to signal that this commands running task should do something, etc.</param>
        /// <returns>Invokes <see cref="_execute"/> delegate.</returns>
        protected override Task GetTask(object parameter, IProgress<T> progress)
        {
            // The command parameter is ignored; only the progress handler is passed on.
            return _execute(progress);
        }

        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Func<IProgress<T>, Task> _execute;
        /// <summary>
        /// Executes each time a progress is reported by an internal task. For this method to operate not multiple instances of this command must execute concurrently. Progress property does not get auto-updated if this method gets overriden.
        /// </summary>
        /// <param name="progress">Progress reported.</param>
        /// <returns>Invokes <see cref="_onProgress"/> delegate.</returns>
        protected override void OnTaskProgress(T progress)
        {
            // Progress is updated before the user callback runs, so the callback can read the new
            // value from the property.
            base.OnTaskProgress(progress);
            if (_onProgress != null) _onProgress(progress);
        }
        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Action<T> _onProgress;
        /// <summary>
        /// Executes after the task gets awaited by <see cref="GetTask(object, IProgress{T})"/> and <see cref="AsyncCommandBase.IsExecuting"/> is set to true.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="Execute"/> is invoked. Can be used.</param>
        /// <param name="task">Task attained by invoking <see cref="GetTask(object, IProgress{T})"/>. May contain result.</param>
        /// <param name="error">Exception that occurred during either invocation of <see cref="GetTask(object, IProgress{T})"/> or the task itself.</param>
        /// <returns>If error is not null then either <see cref="_onError"/> if not null with error, otherwise (if task is not null) calls <see cref="_onFinish"/> delegate.</returns>
        protected override void OnFinish(object parameter, Task task, Exception error)
        {
            // An error takes priority; onFinish runs only when there was no error and a task was
            // returned, so a null task produces neither callback.
            base.OnFinish(parameter, task, error);

            if (error != null)
            {
                if (_onError != null) _onError(error);
            }
            else if (task != null)
            {
                if (_onFinish != null) _onFinish();
            }
        }
        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Action _onFinish;
        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Action<Exception> _onError;

        /// <summary>
        /// Forces this command to reevaluate whether it can execute.
        /// </summary>
        public void InvalidateCanExecute()
        {
            // Call this when state that the canExecute predicate reads has changed, because
            // nothing else tells the UI to query it again.
            RaiseCanExecuteChanged();
        }
    }
}
