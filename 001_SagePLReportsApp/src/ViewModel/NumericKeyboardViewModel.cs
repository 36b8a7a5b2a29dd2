/*
 * Runs an on-screen numeric keypad that types into whichever control has focus and also works as a
 * four-operation calculator. The focused control's text is the number being typed, SecondaryText
 * holds the left operand or the last result, and ActualChar holds the pending operator. Calculate,
 * EqualsPressed and ClosePressed combine these through MakeArithmeticOperations, which writes
 * Result. Closing writes the final value back into the focused control and then closes the
 * keyboard through INumericKeyboardServices, and KeyboardLoadedCommand resets the calculator state
 * each time the keyboard loads.
 */
using GalaSoft.MvvmLight.Command;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Keyboard.Interfaces;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Sage.PL.Reports.App.ViewModel
{
    public class NumericKeyboardViewModel : NotifyPropertyChanged, IViewModel
    {
        /// <summary>
        /// Pending operator. Null means none is pending: either before the first operator or after
        /// "=" has been pressed.
        /// </summary>
        private ArithmeticChar? _actualChar;

        private Visibility _visibility = Visibility.Collapsed;

        public bool CanInputText { get; private set; } = true;

        public NumericKeyboardViewModel(IKeyPressedServices keyPressedServices)
        {
            SimpleCommand = new RelayCommand(() =>
            {
            });
            KeyPressedServices = keyPressedServices;

            // Digits are appended to the focused control's current text; for example, "12"
            // followed by "3" writes "123".
            NumberPressedCommand =
                new RelayCommand<string>(inputtedText =>
                {
                    KeyPressedServices.InputTextToFocusedControl(KeyPressedServices.GetTextFromFocusedControl() +
                                                                 inputtedText);
                });

            // Equal and Close receive the value ActualChar holds at the moment of the press.
            EqualPressedCommand = new RelayCommand(() => { EqualsPressed(ActualChar); });

            ClosePressedCommand = new RelayCommand(() => { ClosePressed(ActualChar); });

            RemoveCharCommand = new RelayCommand(RemoveChar);

            ArithmeticCharPressedCommand = new RelayCommand<ArithmeticChar?>(Calculate);

            KeyboardLoadedCommand = new RelayCommand(ClearValues);
        }

        public ArithmeticChar? ActualChar
        {
            get => _actualChar;
            set
            {
                _actualChar = value;
                OnPropertyChanged(nameof(ActualChar));
            }
        }

        public RelayCommand<ArithmeticChar?> ArithmeticCharPressedCommand { get; set; }

        public RelayCommand ClosePressedCommand { get; set; }

        public RelayCommand EqualPressedCommand { get; set; }

        public RelayCommand KeyboardLoadedCommand { get; set; }

        public IKeyPressedServices KeyPressedServices { get; set; }

        public RelayCommand<string> NumberPressedCommand { get; set; }

        public RelayCommand RemoveCharCommand { get; set; }

        public RelayCommand SimpleCommand { get; set; }

        /// <summary>
        /// Last computed value. It keeps its previous value whenever an operation is skipped, such
        /// as division by zero.
        /// </summary>
        private decimal _result;

        private string _secondaryText;

        public decimal Result
        {
            get => _result;
            set
            {
                _result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        public string SecondaryText
        {
            get => _secondaryText;
            set
            {
                _secondaryText = value;
                OnPropertyChanged(nameof(SecondaryText));
            }
        }

        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }

        /// <summary>
        /// Restores the starting state, so the next operator press takes the focused text as the
        /// first operand.
        /// </summary>
        private void ClearValues()
        {
            ActualChar = default;
            SecondaryText = string.Empty;
            Result = decimal.Zero;
            CanInputText = true;
        }

        /// <summary>
        /// Overflow is not caught here. Calculate swallows it, while the equals and close paths let
        /// it propagate.
        /// </summary>
        private void TryAdd(decimal firstNumber, decimal secondNumber)
        {
            Result = firstNumber + secondNumber;
        }

        /// <summary>
        /// Handles an operator press in one of three states. With an operator pending, it evaluates
        /// and chains: 12, +, 3, × gives Result 15, SecondaryText "15", an empty control and ×
        /// pending. After "=" (no operator, SecondaryText set), a typed number is combined with the
        /// stored result using the newly pressed operator; if nothing was typed, the result simply
        /// becomes the left operand. Otherwise, the typed text becomes the first operand.
        /// </summary>
        private void Calculate(ArithmeticChar? param)
        {
            try
            {
                if (ActualChar.HasValue)
                {
                    MakeArithmeticOperations(ActualChar);

                    SecondaryText = Result.ToString();

                    KeyPressedServices.InputTextToFocusedControl(string.Empty);

                    // Assigned directly rather than through SetActualChar, so a null parameter
                    // clears the pending operator here.
                    ActualChar = param;
                }
                else if (!string.IsNullOrEmpty(SecondaryText))
                {
                    // After "=" the result stays the left operand until a new number is typed.
                    if (!string.IsNullOrEmpty(KeyPressedServices.GetTextFromFocusedControl()))
                        MakeArithmeticOperations(param);

                    SecondaryText = Result.ToString();

                    KeyPressedServices.InputTextToFocusedControl(string.Empty);

                    SetActualChar(param);
                }
                else
                {
                    // Text is moved unparsed. MakeArithmeticOperations parses it later and treats
                    // unparsable text as 0.
                    SecondaryText = KeyPressedServices.GetTextFromFocusedControl();

                    KeyPressedServices.InputTextToFocusedControl(string.Empty);

                    SetActualChar(param);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// With an operator pending, the expression is finished and its result is typed into the
        /// focused control. Otherwise the stored left operand or last result is written back, if
        /// there is one. Both paths reset state before closing, and the keyboard service is
        /// resolved from the service locator.
        /// </summary>
        private Task ClosePressed(ArithmeticChar? actualChar)
        {
            if (actualChar.HasValue)
            {
                MakeArithmeticOperations(ActualChar);

                SecondaryText = Result.ToString();

                KeyPressedServices.InputTextToFocusedControl(SecondaryText);

                ClearValues();
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(SecondaryText))
                {
                    KeyPressedServices.InputTextToFocusedControl(SecondaryText);
                }

                ClearValues();
            }

            var numericKeyboardServices = CommonServiceLocator.ServiceLocator.Current.GetInstance<INumericKeyboardServices>();

            return numericKeyboardServices.Close();
        }

        /// <summary>
        /// Stores the result in SecondaryText with no operator pending, which sends the next
        /// operator press into Calculate's after-"=" branch. Pressing "=" with nothing pending
        /// changes nothing.
        /// </summary>
        private void EqualsPressed(ArithmeticChar? actualChar)
        {
            if (actualChar.HasValue)
            {
                MakeArithmeticOperations(ActualChar);

                SecondaryText = Result.ToString();

                KeyPressedServices.InputTextToFocusedControl(string.Empty);

                ActualChar = null;
            }
        }

        /// <summary>
        /// The left operand comes from SecondaryText and the right operand from the focused
        /// control, both parsed by decimal.TryParse with the current culture. A failed parse yields
        /// 0, and a failed right-hand parse also writes "0" into the control. A null or unlisted
        /// operator leaves Result untouched.
        /// </summary>
        private void MakeArithmeticOperations(ArithmeticChar? actualChar)
        {
            if (!decimal.TryParse(KeyPressedServices.GetTextFromFocusedControl(), out var resultValue))
            {
                KeyPressedServices.InputTextToFocusedControl("0");
            }

            decimal.TryParse(SecondaryText, out var actualValue);

            if (actualChar != null)
            {
                switch (actualChar)
                {
                    case ArithmeticChar.PLUS:
                        TryAdd(actualValue, resultValue);
                        break;

                    case ArithmeticChar.MINUS:
                        TryMinus(actualValue, resultValue);
                        break;

                    case ArithmeticChar.DIV:
                        TryDivision(actualValue, resultValue);
                        break;

                    case ArithmeticChar.MUL:
                        TryMultiplication(actualValue, resultValue);
                        break;

                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Replaces the focused text with the output of RemoveLastChar for it.
        /// </summary>
        private void RemoveChar() => KeyPressedServices.InputTextToFocusedControl(KeyPressedServices.RemoveLastChar(KeyPressedServices.GetTextFromFocusedControl(), false));

        /// <summary>
        /// Stores only the four known operators. Null or any other value keeps the current
        /// ActualChar.
        /// </summary>
        private void SetActualChar(ArithmeticChar? obj)
        {
            if (obj != null)
            {
                switch (obj)
                {
                    case ArithmeticChar.PLUS:
                        ActualChar = ArithmeticChar.PLUS;
                        break;

                    case ArithmeticChar.MINUS:
                        ActualChar = ArithmeticChar.MINUS;
                        break;

                    case ArithmeticChar.DIV:
                        ActualChar = ArithmeticChar.DIV;
                        break;

                    case ArithmeticChar.MUL:
                        ActualChar = ArithmeticChar.MUL;
                        break;
                }
            }
        }

        /// <summary>
        /// A zero divisor leaves Result at its old value. For example, 12 + 3 = gives 15, and then
        /// ÷, 0, = keeps Result at 15.
        /// </summary>
        private void TryDivision(decimal firstNumber, decimal secondNumber)
        {
            if (secondNumber == decimal.Zero)
            {
                return;
            }

            Result = firstNumber / secondNumber;
        }

        private void TryMinus(decimal firstNumber, decimal secondNumber)
        {
            Result = firstNumber - secondNumber;
        }

        /// <summary>
        /// Decimal overflow is caught here. Result falls back to the left operand, and the
        /// exception text is shown in a message box.
        /// </summary>
        private void TryMultiplication(decimal firstNumber, decimal secondNumber)
        {
            try
            {
                Result = firstNumber * secondNumber;
            }
            catch (Exception e)
            {
                Result = firstNumber;
                System.Windows.Forms.MessageBox.Show(e.ToString() ?? "");
            }
        }
    }
}
