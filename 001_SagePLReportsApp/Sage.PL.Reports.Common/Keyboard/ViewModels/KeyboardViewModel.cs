using System.Windows.Input;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Keyboard.Interfaces;
using Sage.PL.Reports.Services.Interfaces;

namespace Sage.PL.Reports.Keyboard.ViewModels
{
    /// <summary>
    /// On-screen alphanumeric keyboard. Its keys type into the focused text field: KeyPressedCommand
    /// appends its parameter (the key's text), RemoveCharCommand removes the last character,
    /// ClearCommand empties the field and CloseCommand closes the keyboard.
    /// </summary>
    public class KeyboardViewModel : NotifyPropertyChanged, IViewModel
    {
        public KeyboardViewModel(IKeyPressedServices keyPressedServices, IKeyboardServices keyboardServices)
        {
            KeyPressedCommand = new MyRelayCommand(key =>
                keyPressedServices.InputTextToFocusedControl(keyPressedServices.GetTextFromFocusedControl() + key));
            RemoveCharCommand = new MyRelayCommand(_ =>
                keyPressedServices.InputTextToFocusedControl(keyPressedServices.RemoveLastChar(keyPressedServices.GetTextFromFocusedControl(), false)));
            ClearCommand = new MyRelayCommand(_ =>
                keyPressedServices.InputTextToFocusedControl(keyPressedServices.RemoveLastChar(keyPressedServices.GetTextFromFocusedControl(), true)));
            CloseCommand = new MyRelayCommand(keyboardServices.CloseKeyboard);
        }

        public ICommand KeyPressedCommand { get; }

        public ICommand RemoveCharCommand { get; }

        public ICommand ClearCommand { get; }

        public ICommand CloseCommand { get; }
    }
}
