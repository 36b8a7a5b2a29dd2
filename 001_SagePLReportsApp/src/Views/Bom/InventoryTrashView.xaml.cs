/*
 * Limits a WPF text box to digits and commas, blocks paste, and trims decimals beyond four while
 * leaving the integer part unbounded. The comma test is made on the parsed value's current-culture
 * string, so trimming only happens where that culture writes a comma.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sage.PL.Reports.App.Views.Bom
{
    public partial class InventoryTrashView : UserControl
    {
        public InventoryTrashView()
        {
            InitializeComponent();
        }

        private void TextBox_LoadEvent(object sender, RoutedEventArgs e)
        {
            TextBox.Focus();
        }

        private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Pasting skips the typed-input filter, so it is cancelled here.
                e.Handled = true;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9,]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (decimal.TryParse(textBox.Text, out decimal number))
            {
                if (number.ToString().Contains(","))
                {
                    int decimalCount = textBox.Text.Substring(textBox.Text.IndexOf(',') + 1).Count();

                    if (decimalCount > 4)
                    {
                        // Removes the surplus decimals: "2,500001" loses 2 characters and becomes
                        // "2,5000", and the re-raised TextChanged then sees 4 decimals and stops.
                        textBox.Text = number.ToString().Substring(0, number.ToString().Length - (decimalCount - 4));
                        textBox.CaretIndex = textBox.Text.Length;
                        return;
                    }
                }
            }
            else
            {
                // Unparseable text is emptied, so the box never holds an invalid number.
                textBox.Text = string.Empty;
            }
        }
    }
}
