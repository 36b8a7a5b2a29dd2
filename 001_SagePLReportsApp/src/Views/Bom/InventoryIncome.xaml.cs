/*
 * Keeps a WPF text box to a non-negative decimal written with a comma, with at most 12 integer
 * digits and 4 decimals, and assumes the current culture also writes decimals with a comma.
 * Keystrokes are filtered to digits and commas before they reach the box, and paste is cancelled.
 * The TextChanged handler then trims or clears whatever text results. Each assignment to Text
 * inside that handler raises TextChanged again, so trimming repeats on the new text until it
 * passes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Sage.PL.Reports.App.Views.Bom
{
    /// <summary>
    /// Interaction logic for InventoryIncome.xaml
    /// </summary>
    public partial class InventoryIncome : UserControl
    {
        public InventoryIncome()
        {
            InitializeComponent();
        }

        private void TextBox_LoadEvent(object sender, RoutedEventArgs e)
        {
            // Gives keyboard focus to the element named TextBox once the control has loaded.
            TextBox.Focus();
        }

        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Pasted text skips the PreviewTextInput filter, so the Paste command is cancelled to
            // keep other characters out.
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9,]+");
            // Any character other than a digit or comma makes this true, which drops the typed
            // text.
            e.Handled = regex.IsMatch(e.Text);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (decimal.TryParse(textBox.Text, out decimal number))
            {
                if (textBox.Text.Contains(","))
                {
                    int DecimalCount = textBox.Text.Substring(textBox.Text.IndexOf(',') + 1).Count();
                    int IntCount = textBox.Text.Length - 1 - DecimalCount;

                    if (DecimalCount > 4)
                    {
                        // Cuts the surplus decimals off the end of the parsed value's string:
                        // "1,234567" has 6 decimals, so 2 characters go, giving "1,2345".
                        textBox.Text = number.ToString().Substring(0, number.ToString().Length - (DecimalCount - 4));
                        textBox.CaretIndex = textBox.Text.Length;
                    }
                    if (IntCount > 12)
                    {
                        textBox.Text = textBox.Text.Remove(textBox.Text.IndexOf(',') - 1, 1);
                        textBox.CaretIndex = textBox.Text.Length;
                        return;
                    }
                }
                //Korekta liczby całkowitej do 12 znaków
                else if (textBox.Text.Length > 12)
                {
                    textBox.Text = number.ToString().Substring(0, number.ToString().Length - 1);
                    textBox.CaretIndex = textBox.Text.Length;
                    return;
                }
            }
            else
            {
                textBox.Text = string.Empty;
            }
        }
    }
}
