using System;
using System.Threading.Tasks;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Provides a default Async command with <typeparamref name="TParameter"/> command parameter, <typeparamref name="TProgress"/> progress and <typeparamref name="TResult"/> result.
    /// </summary>
    /// <typeparam name="TParameter">Type of parameter taken by the command. The <see cref="ICommand.CanExecute(object)"/> and <see cref="ICommand.Execute(object)"/> methods of ordinary <see cref="ICommand"/> get passed in a parameter of type object.</typeparam>
    /// <typeparam name="TProgress">Type of progress reported by the task.</typeparam>
    /// <typeparam name="TResult">Result yielded by the task.</typeparam>
    public class AsyncDelegateWithParameterCommand<TParameter, TProgress, TResult> : AsyncCommandBase<TProgress>
    {
        /// <summary>
        /// Initializes the command.
        /// </summary>
        /// <param name="execute">The execution delegate. Receives the progress handler in parameter. Required.</param>
        /// <param name="canExecute">The function determining whether this instance can execute the command for the specified parameter. Optional.</param>
        /// <param name="onProgress">The delegate to execute when task invokes <see cref="IProgress{T}.Report"/>. Optional.</param>
        /// <param name="onFinish">The delegate to execute when task finishes and does not error. Optional.</param>
        /// <param name="onError">The delegate to execute when task finishes and does error. Optional.</param>
        public AsyncDelegateWithParameterCommand(Func<TParameter, IProgress<TProgress>, Task<TResult>> execute, Func<TParameter, bool> canExecute, Action<TProgress> onProgress,
                                    Action<TParameter, TResult> onFinish, Action<TParameter, Exception> onError)
        {
            // Only canExecute gets a default; a null execute throws when the command runs, and
            // that exception is sent to onError together with the parameter.
            _execute = execute;
            _canExecute = canExecute;
            _onProgress = onProgress;
            _onFinish = onFinish;
            _onError = onError;

            // With no predicate given, only the running state and the blacklist decide CanExecute.
            if (_canExecute == null)
                _canExecute = n => true;
        }

        /// <summary>
        /// Determines whether this instance can execute the command for the specified parameter.
        /// </summary>
        /// <param name="parameter">The command parameter. Should match <typeparamref name="TParameter"/> type or be null for value types. If not of match type is given it attempts to pass in default.</param>
        /// <returns>True if parameter is valid and in current state the command can execute. Executes the <see cref="_canExecute"/> delegate with passed in <typeparamref name="TParameter"/>.</returns>
        public override bool CanExecute(object parameter)
        {
            // A null or wrongly typed parameter becomes default(TParameter) instead of throwing,
            // so the predicate must accept that value.
            var commandParameter = parameter is TParameter typedParameter ? typedParameter : default(TParameter);
            return base.CanExecute(parameter) && _canExecute(commandParameter);
        }

        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Func<TParameter, bool> _canExecute;

        /// <summary>
        /// Gets a task. Invoked within command execution, after set <see cref="IsExecuting"/> to true. Passes in a progress handler with which you can communicate the progress to whatever background task.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="ICommand.Execute"/> is invoked. Can be used, should match <typeparamref name="TParameter"/> type or be null for value types. If not of match type is given it attempts to pass in default. Provides its value to 1st parameter of <see cref="_execute"/> delegate.</param>
        /// <param name="progress">Progress handler. You can report to it to signal that this commands running task should do something, etc. Provides its value to 2nd parameter of <see cref="_execute"/> delegate.</param>
        /// <returns>Invokes <see cref="_execute"/> delegate.</returns>
        protected override Task GetTask(object parameter, IProgress<TProgress> progress)
        {
            // The same conversion as in CanExecute is applied, so execute receives the same value
            // the predicate checked.
            var commandParameter = parameter is TParameter typedParameter ? typedParameter : default(TParameter);
            return _execute(commandParameter, progress);
        }


        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Func<TParameter, IProgress<TProgress>, Task<TResult>> _execute;
        /// <summary>
        /// Executes each time a progress is reported by an internal task. For this method to operate not multiple instances of this command must execute concurrently. Progress property does not get auto-updated if this method gets overriden.
        /// </summary>
        /// <param name="progress">Progress reported.</param>
        /// <returns>Invokes <see cref="_onProgress"/> delegate.</returns>
        protected override void OnTaskProgress(TProgress progress)
        {
            // Progress is updated before the user callback runs, so the callback can read the new
            // value from the property.
            base.OnTaskProgress(progress);
            if (_onProgress != null) _onProgress(progress);
        }
        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Action<TProgress> _onProgress;
        /// <summary>
        /// Executes after the task gets awaited by <see cref="GetTask(object, IProgress{T})"/> and <see cref="AsyncCommandBase.IsExecuting"/> is set to true.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="Execute"/> is invoked. Can be used, should match <typeparamref name="TParameter"/> type or be null for value types. If not of match type is given it attempts to pass in default. Provides its value to 1st parameter of <see cref="_onFinish"/> and 1st parameters of <see cref="_onError"/> delegates.</param>
        /// <param name="task">Task attained by invoking <see cref="GetTask(object, IProgress{T})"/>. May contain result.</param>
        /// <param name="error">Exception that occurred during either invocation of <see cref="GetTask(object, IProgress{T})"/> or the task itself.</param>
        /// <returns>If error is not null then either <see cref="_onError"/> if not null with error, otherwise (if task is not null with <see cref="Task{T}"/> specified as <typeparamref name="TResult"/> as first type parameter) calls <see cref="_onFinish"/> delegate with the task's result.</returns>
        protected override void OnFinish(object parameter, Task task, Exception error)
        {
            base.OnFinish(parameter, task, error);

            // The parameter is converted again here, so both callbacks get the same value execute
            // received.
            var commandParameter = parameter is TParameter typedParameter ? typedParameter : default(TParameter);

            // An error takes priority; on success onFinish gets the parameter and the result of
            // the already awaited task, so reading Result does not block.
            if (error != null)
            {
                if (_onError != null) _onError(commandParameter, error);
            }
            else if (task is Task<TResult> resultTask)
            {
                if (_onFinish != null) _onFinish(commandParameter, resultTask.Result);
            }
        }
        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Action<TParameter, TResult> _onFinish;
        /// <summary>
        /// The execution delegate.
        /// </summary>
        protected Action<TParameter, Exception> _onError;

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
