using System;
using System.Windows.Input;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Synchronous command that runs an action with the command parameter. It holds the action
    /// strongly, so lambdas that capture locals stay alive as long as the command.
    /// </summary>
    public class MyRelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public MyRelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
