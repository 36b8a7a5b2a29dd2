using System.Windows;
using System.Windows.Input;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// What a tile or top-bar button shows and runs. The visibility is kept in an int field so
    /// that model classes holding a description still load where WPF is missing (tests).
    /// </summary>
    public class ButtonDescription : NotifyPropertyChanged
    {
        private string _caption;
        private string _vectorIconPath;
        private ICommand _command;
        private object _commandParameter;
        private int _visibility;

        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Path geometry (mini-language) of the button's icon.
        /// </summary>
        public string VectorIconPath
        {
            get => _vectorIconPath;
            set
            {
                _vectorIconPath = value;
                OnPropertyChanged();
            }
        }

        public ICommand Command
        {
            get => _command;
            set
            {
                _command = value;
                OnPropertyChanged();
            }
        }

        public object CommandParameter
        {
            get => _commandParameter;
            set
            {
                _commandParameter = value;
                OnPropertyChanged();
            }
        }

        public Visibility Visibility
        {
            get => (Visibility)_visibility;
            set
            {
                _visibility = (int)value;
                OnPropertyChanged();
            }
        }
    }
}
