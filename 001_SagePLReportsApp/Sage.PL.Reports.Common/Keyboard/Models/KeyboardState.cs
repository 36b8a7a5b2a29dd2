using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Keyboard.Models
{
    /// <summary>
    /// Open or closed state of an on-screen keyboard, published under the property name that the
    /// shell binds (OpenPropertyName).
    /// </summary>
    public abstract class KeyboardState : NotifyPropertyChanged
    {
        private bool _isOpen;

        protected abstract string OpenPropertyName { get; }

        protected bool IsOpen
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                OnPropertyChanged(OpenPropertyName);
            }
        }
    }
}
