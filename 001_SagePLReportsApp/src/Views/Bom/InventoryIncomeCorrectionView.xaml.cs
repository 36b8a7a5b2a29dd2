/*
 * Keeps a correction text box to a non-negative comma decimal of up to 12 integer digits and 4
 * decimals. Typed input is filtered to digits and commas, paste is cancelled, and the TextChanged
 * handler trims or clears the result. Each assignment to Text re-raises TextChanged, so trimming
 * repeats until the text fits.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sage.PL.Reports.App.Views.Bom
{
    /// <summary>
    /// Interaction logic for InventoryIncomeCorrectionView.xaml
    /// </summary>
    public partial class InventoryIncomeCorrectionView : UserControl
    {
        public InventoryIncomeCorrectionView()
        {
            InitializeComponent();
        }

        private void TextBox_LoadEvent(object sender, RoutedEventArgs e)
        {
            TextBox.Focus();
        }

        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Paste would bypass the PreviewTextInput filter, so the command is marked handled and
            // nothing is inserted.
            if (e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            Regex regex = new Regex("[^0-9,]+");
            // Typed text containing anything but digits or commas is rejected.
            e.Handled = regex.IsMatch(e.Text);
        }


        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (decimal.TryParse(textBox.Text, out decimal number))
            {
                if (textBox.Text.Contains(","))
                {
                    // DecimalCount is the number of decimals and IntCount the digits before the
                    // comma: "123,456789" gives 6 and 3.
                    int DecimalCount = textBox.Text.Substring(textBox.Text.IndexOf(',') + 1).Count();
                    int IntCount = textBox.Text.Length - 1 - DecimalCount;

                    if (DecimalCount > 4)
                    {
                        textBox.Text = number.ToString().Substring(0, number.ToString().Length - (DecimalCount - 4));
                        textBox.CaretIndex = textBox.Text.Length;
                    }
                    if (IntCount > 12)
                    {
                        // With more than 12 digits before the comma, the digit just left of the
                        // comma is removed: "1234567890123,5" becomes "123456789012,5".
                        textBox.Text = textBox.Text.Remove(textBox.Text.IndexOf(',') - 1, 1);
                        textBox.CaretIndex = textBox.Text.Length;
                        return;
                    }
                }
                //Korekta liczby całkowitej do 12 znaków
                else if (textBox.Text.Length > 12)
                {
                    // An integer longer than 12 characters loses its last digit, so
                    // "1234567890123" becomes "123456789012".
                    textBox.Text = number.ToString().Substring(0, number.ToString().Length - 1);
                    textBox.CaretIndex = textBox.Text.Length;
                    return;
                }
            }
            else
            {
                // Text that does not parse as a decimal, such as ",,", is cleared.
                textBox.Text = string.Empty;
            }
        }
    }
}
