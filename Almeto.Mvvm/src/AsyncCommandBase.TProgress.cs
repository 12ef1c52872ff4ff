using System;
using System.Threading.Tasks;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Implements a base for async command where communication, possibly between cross-threads, is expected between the running task to signal the progress to report.
    /// </summary>
    /// <typeparam name="TProgress">Type of progress reported.</typeparam>
    public abstract class AsyncCommandBase<TProgress> : AsyncCommandBase
    {
        /// <summary>
        /// Initializes the command.
        /// </summary>
        public AsyncCommandBase()
        {
            // This replaces the notifier made by the base constructor with one that does the same
            // job, so the Progress setter below raises PropertyChanged as well.
            PropertyNotifier = new PropertyNotifier(RaisePropertyChanged);
        }

        /// <summary>
        /// Progress keeps the last reported value after a run ends and is not reset when a new run
        /// starts.
        /// </summary>
        private TProgress _progress = default(TProgress);

        /// <summary>
        /// Gets the progress reported by the running command internals. Use OnTaskProgress to intercept.
        /// </summary>
        public TProgress Progress
        {
            get { return _progress; }
            protected set { PropertyNotifier.SetAndRaiseIfNecessary(ref _progress, value); }
        }

        /// <summary>
        /// Executes each time a progress is reported by an internal task. For this method to operate not multiple instances of this command must execute concurrently. Progress property does not get auto-updated if this method gets overriden. You can use this however you want.
        /// </summary>
        /// <param name="progress">Progress reported.</param>
        protected virtual void OnTaskProgress(TProgress progress)
        {
            // The value is only stored here; an override that skips base leaves Progress
            // unchanged.
            Progress = progress;
        }

        /// <summary>
        /// Gets a task. Invoked within command execution, after set <see cref="AsyncCommandBase.IsExecuting"/> to true.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="ICommand.Execute"/> is invoked. Can be used.</param>
        /// <returns>The parallel task to be awaited.</returns>
        protected sealed override Task GetTask(object parameter)
        {
            // A new Progress instance is made for each run. It captures the synchronization
            // context of the thread that calls Execute, which is usually the UI thread, so reports
            // from a background thread are posted back there.
            var progress = new Progress<TProgress>(OnTaskProgress);
            return GetTask(parameter, progress);
        }

        /// <summary>
        /// Gets a task. Invoked within command execution, after set <see cref="AsyncCommandBase.IsExecuting"/> to true. Passes in a progress handler with which you can communicate the progress to whatever background task.
        /// </summary>
        /// <param name="parameter">Parameter with which <see cref="ICommand.Execute"/> is invoked. Can be used.</param>
        /// <param name="progress">Progress handler. You can report to it to signal that this commands running task should do something, etc.</param>
        /// <returns>The parallel task to be awaited.</returns>
        protected abstract Task GetTask(object parameter, IProgress<TProgress> progress);
    }
}
