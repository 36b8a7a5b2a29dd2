using System.Threading.Tasks;
using System.Windows.Input;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Keyboard.Models;
using Sage.PL.Reports.Services.Interfaces.Keyboards;

namespace Sage.PL.Reports.Keyboard.Services
{
    /// <summary>
    /// State of the on-screen numeric keyboard and the item it was opened for.
    /// </summary>
    public class NumerKeyboardSerivces : KeyboardState, INumericKeyboardServices
    {
        private object _item;

        public NumerKeyboardSerivces()
        {
            CloseNumericKeyboardCommand = new AwaitableCommand(Close, false);
        }

        protected override string OpenPropertyName => nameof(IsNumericKeyboardOpen);

        public bool IsNumericKeyboardOpen => IsOpen;

        public ICommand CloseNumericKeyboardCommand { get; }

        /// <summary>
        /// The item the keyboard was last opened for; null while it is closed.
        /// </summary>
        public object Item
        {
            get => _item;
            private set
            {
                _item = value;
                OnPropertyChanged();
            }
        }

        public Task Show(object item)
        {
            Item = item;
            IsOpen = true;
            return Task.CompletedTask;
        }

        public Task Close()
        {
            Item = null;
            IsOpen = false;
            return Task.CompletedTask;
        }

        public Task ReverseVisibility(object item)
        {
            return IsOpen ? Close() : Show(item);
        }
    }
}
