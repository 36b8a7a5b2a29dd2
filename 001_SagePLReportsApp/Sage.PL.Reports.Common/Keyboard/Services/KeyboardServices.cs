/*
 * Keeps the alphanumeric keyboard's open flag in KeyboardState, which announces each change under
 * the name IsKeyboardOpen.
 */
using Sage.PL.Reports.Keyboard.Models;
using Sage.PL.Reports.Services.Interfaces;

namespace Sage.PL.Reports.Keyboard.Services
{
    /// <summary>
    /// State of the on-screen alphanumeric keyboard.
    /// </summary>
    public class KeyboardServices : KeyboardState, IKeyboardServices
    {
        protected override string OpenPropertyName => nameof(IsKeyboardOpen);

        public bool IsKeyboardOpen => IsOpen;

        public void ShowKeyboard()
        {
            IsOpen = true;
        }

        /// <summary>
        /// The unused parameter lets KeyboardViewModel pass this method as the action of its close
        /// command.
        /// </summary>
        public void CloseKeyboard(object parameter = null)
        {
            IsOpen = false;
        }
    }
}
