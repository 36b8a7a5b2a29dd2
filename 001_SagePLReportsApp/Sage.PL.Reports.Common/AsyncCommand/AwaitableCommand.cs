using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sage.PL.Reports.Common.ExceptionHandling;

namespace Sage.PL.Reports.Common.AsyncCommand
{
    /// <summary>
    /// Command that runs an asynchronous method. Execute starts it without waiting (a binding's
    /// entry point); ExecuteAsync returns the task so code can await it.
    /// With blockWhileExecuting (the default) a new run is refused while one is still running, so a
    /// double tap cannot start the same action twice; with false, runs may overlap (text changes,
    /// load and unload handlers, commands that call themselves again).
    /// </summary>
    public class AwaitableCommand : ICommand
    {
        private readonly Func<object, Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly bool _blockWhileExecuting;
        private int _runningCount;

        public AwaitableCommand(Func<Task> execute) : this(execute, true)
        {
        }

        public AwaitableCommand(Func<object, Task> execute) : this(execute, true)
        {
        }

        public AwaitableCommand(Func<Task> execute, bool blockWhileExecuting) : this(_ => execute(), null, blockWhileExecuting)
        {
        }

        public AwaitableCommand(Func<object, Task> execute, bool blockWhileExecuting) : this(execute, null, blockWhileExecuting)
        {
        }

        public AwaitableCommand(Func<Task> execute, Func<object, bool> canExecute) : this(_ => execute(), canExecute, true)
        {
        }

        private AwaitableCommand(Func<object, Task> execute, Func<object, bool> canExecute, bool blockWhileExecuting)
        {
            _execute = execute;
            _canExecute = canExecute;
            _blockWhileExecuting = blockWhileExecuting;
        }

        /// <summary>
        /// This command as a plain ICommand.
        /// </summary>
        public ICommand Command => this;

        /// <summary>
        /// Raised through WPF's requery, so bound controls re-read CanExecute after input and
        /// whenever a run starts or ends.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            if (_blockWhileExecuting && _runningCount > 0)
            {
                return false;
            }

            return _canExecute?.Invoke(parameter) ?? true;
        }

        /// <summary>
        /// Starts the run and returns at once; an exception of the run is reported by
        /// ExceptionHandler, since no caller waits for it.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception);
            }
        }

        /// <summary>
        /// Runs the method if CanExecute allows it; otherwise returns a completed task.
        /// </summary>
        public async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            Interlocked.Increment(ref _runningCount);
            RequeryCanExecute();
            try
            {
                await _execute(parameter);
            }
            finally
            {
                Interlocked.Decrement(ref _runningCount);
                RequeryCanExecute();
            }
        }

        private static void RequeryCanExecute()
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }
    }
}
