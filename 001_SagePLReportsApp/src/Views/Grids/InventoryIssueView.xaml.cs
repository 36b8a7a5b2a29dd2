/*
 * Edits the release quantity of the BomItem bound to QtyToReleaseTextBox. Only digits and a comma
 * can be typed, and the caret is moved to the end before each keystroke or backspace. TextChanged
 * normalises the text: a trailing dot becomes a comma, empty text becomes "0", leading zeros go
 * and decimals are cut to four. Each assignment to Text re-raises TextChanged. When the bound item
 * switches, the previous item receives the text parsed as a double before focus returns to the
 * box.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sage.PL.Reports.Model.Bom;

namespace Sage.PL.Reports.App.Views.Grids
{
    /// <summary>
    /// Interaction logic for InventoryIssueView.xaml
    /// </summary>
    public partial class InventoryIssueView : UserControl
    {
        /// <summary>
        /// Matches any run of non-digits; commas are re-allowed in the input handler.
        /// </summary>
        private readonly Regex regex = new Regex("[^0-9]+");
        public InventoryIssueView()
        {
            InitializeComponent();
        }

        private void ToggleButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            QtyToReleaseTextBox.Focus();
        }


        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                if (textBox.Text.LastOrDefault() == '.')
                {
                    // Turns a trailing dot into a comma so that the comma-based checks below apply
                    // to it.
                    textBox.Text = textBox.Text.Replace(".", ",");
                    e.Handled = true;
                }
                if (string.IsNullOrWhiteSpace(textBox.Text))
                {
                    // An emptied box shows "0", so the quantity text is never blank.
                    textBox.Text = "0";
                    e.Handled = true;
                }

                if (textBox.Text.Length > 1 && textBox.Text.StartsWith("0") && !textBox.Text.EndsWith(",") && !textBox.Text.Contains(','))
                {
                    // Drops leading zeros from whole numbers, for example "012" becomes "12"; text
                    // with a comma is kept.
                    textBox.Text = textBox.Text.TrimStart('0');
                }

                decimal number;
                if (decimal.TryParse(textBox.Text, out number))
                {
                    if (number.ToString().Contains(","))
                    {
                        int DecimalCount = textBox.Text.Substring(textBox.Text.IndexOf(',') + 1).Count();
                        if (DecimalCount > 4)
                        {
                            // Cuts decimals beyond four: "0,123456" loses 2 characters and becomes
                            // "0,1234".
                            textBox.Text = number.ToString().Substring(0, number.ToString().Length - (DecimalCount - 4));
                            textBox.CaretIndex = textBox.Text.Length;
                            return;
                        }
                    }
                }
                else
                {
                    textBox.Text = string.Empty;
                }
            }
        }

        private void QtyToReleaseTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is BomItem oldValueBomItem)
            {
                // The box still shows the outgoing item's value, so it is written to that item's
                // QuantityToRelease when it parses.
                if (double.TryParse(QtyToReleaseTextBox.Text, out double quantity))
                {
                    oldValueBomItem.QuantityToRelease = quantity;
                }
            }
            QtyToReleaseTextBox.Focus();
            if (e.NewValue is BomItem newValueBomItem)
            {
                QtyToReleaseTextBox.SelectionStart = newValueBomItem.QuantityToRelease.ToString().Count();
            }
        }

        //NIE ZMIENIAĆ NAZWY FUNKCJI!!! Nazwa funkcji powiązana z elementem w pliku XAML!!!
        private void QtyToReleaseTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = regex.IsMatch(e.Text);

            if (e.Text == ",")
            {
                e.Handled = false;
            }
            QtyToReleaseTextBox.CaretIndex = QtyToReleaseTextBox.Text.Count();
            // A digit typed over a lone "0" replaces it, so "0" then "7" yields "7" rather than
            // "07".
            if (!e.Handled && QtyToReleaseTextBox.Text == "0" && e.Text != ",")
            {
                QtyToReleaseTextBox.Text = e.Text;
                e.Handled = true;
            }
        }

        //NIE ZMIENIAĆ NAZWY FUNKCJI!!! Nazwa funkcji powiązana z elementem w pliku XAML!!!
        private void QtyToReleaseTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                QtyToReleaseTextBox.CaretIndex = QtyToReleaseTextBox.Text.Count();
                // Backspace on a single character would empty the box, so the text becomes "0" and
                // the key is consumed.
                if (QtyToReleaseTextBox.CaretIndex == 1)
                {
                    QtyToReleaseTextBox.Text = 0.ToString();
                    e.Handled = true;
                }
            }
        }
    }
}
