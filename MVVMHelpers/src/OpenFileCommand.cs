using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a command that opens a file. It requires the file path as parameter.
    /// </summary>
    public class OpenFileCommand : ICommand
    {
        /// <summary>
        /// A parameter (string) that represents an existing file.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            String filename = parameter as string;
            if (filename == null)
                return false;
            // File.Exists returns false for directories, invalid paths and paths the process
            // cannot access, so all of these disable the command.
            return File.Exists(filename);
        }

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
        /// Opens the file whose path is given as parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            string filename = parameter as string;
            if (filename == null)
                return;
            // This starts through the shell, so the file opens in its associated application.
            // Existence is not checked again here.
            Process.Start(new ProcessStartInfo(filename));
        }
   }
}
