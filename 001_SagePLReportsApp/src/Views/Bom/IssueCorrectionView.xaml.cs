/*
 * Edits the correction quantity of the BomItem bound to QtyToCorrectionTextBox. Typing is limited
 * to digits and a comma. The caret is forced to the end before each keystroke and backspace, so
 * input only appends or deletes at the end. The TextChanged handler normalises the text: a
 * trailing dot becomes a comma, empty text becomes "0", leading zeros are dropped and decimals are
 * cut to four. When the bound item changes, the old item receives the box's value parsed as a
 * double.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sage.PL.Reports.Model.Bom;

namespace Sage.PL.Reports.App.Views.Bom
{
    /// <summary>
    /// Interaction logic for IssueCorrectionView.xaml
    /// </summary>
    public partial class IssueCorrectionView : UserControl
    {
        /// <summary>
        /// Matches any run of non-digits; the comma is let through separately in the text input
        /// handler.
        /// </summary>
        private readonly Regex regex = new Regex("[^0-9]+");

        public IssueCorrectionView()
        {
            InitializeComponent();
        }

        private void ToggleButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            QtyToCorrectionTextBox.Focus();
        }

        private void QtyToCorrectionTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The text still shown belongs to the outgoing item, so it is parsed and written to
            // that item's QtyToCorrection; unparseable text leaves the item's value as it was.
            if (e.OldValue is BomItem oldValueBomItem)
            {
                if (double.TryParse(QtyToCorrectionTextBox.Text, out double quantity))
                {
                    oldValueBomItem.QtyToCorrection = quantity;
                }
            }
            QtyToCorrectionTextBox.Focus();
            if (e.NewValue is BomItem newValueBomItem)
            {
                // Puts the caret after as many characters as the new item's quantity string has.
                QtyToCorrectionTextBox.SelectionStart = newValueBomItem.QtyToCorrection.ToString().Count();
            }
        }

        //NIE ZMIENIAĆ NAZWY FUNKCJI!!! Nazwa funkcji powiązana z elementem w pliku XAML!!!
        private void QtyToCorrectionTextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                QtyToCorrectionTextBox.CaretIndex = QtyToCorrectionTextBox.Text.Count();
                // With one character left, backspace would empty the box, so the text is set to
                // "0" instead and the key is consumed.
                if (QtyToCorrectionTextBox.CaretIndex == 1)
                {
                    QtyToCorrectionTextBox.Text = 0.ToString();
                    e.Handled = true;
                }
            }
        }

        //NIE ZMIENIAĆ NAZWY FUNKCJI!!! Nazwa funkcji powiązana z elementem w pliku XAML!!!
        private void QtyToCorrectionTextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = regex.IsMatch(e.Text);
            if (e.Text == ",")
            {
                e.Handled = false;
            }
            QtyToCorrectionTextBox.CaretIndex = QtyToCorrectionTextBox.Text.Count();
            // A digit typed into a box showing only "0" replaces it, so "0" then "5" gives "5"
            // rather than "05".
            if (!e.Handled && QtyToCorrectionTextBox.Text == "0" && e.Text != ",")
            {
                QtyToCorrectionTextBox.Text = e.Text;
                e.Handled = true;
            }
        }

        //NIE ZMIENIAĆ NAZWY FUNKCJI!!! Nazwa funkcji powiązana z elementem w pliku XAML!!!
        private void BomButton_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            QtyToCorrectionTextBox.Focus();
        }

        //NIE ZMIENIAĆ NAZWY FUNKCJI!!! Nazwa funkcji powiązana z elementem w pliku XAML!!!
        private void QtyToCorrectionTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                if (textBox.Text.LastOrDefault() == '.')
                {
                    // A trailing dot becomes a comma so that the comma-based checks below see it.
                    textBox.Text = textBox.Text.Replace(".", ",");
                    e.Handled = true;
                }
                if (string.IsNullOrWhiteSpace(textBox.Text))
                {
                    textBox.Text = "0";
                    e.Handled = true;
                }

                if (textBox.Text.Length > 1 && textBox.Text.StartsWith("0") && !textBox.Text.EndsWith(",") && !textBox.Text.Contains(','))
                {
                    // Strips leading zeros from whole numbers: "007" becomes "7", and "000"
                    // becomes empty, which the re-raised TextChanged turns into "0". Values with a
                    // comma such as "0,5" are left alone.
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
                            // Cuts decimals beyond four: "3,141592" loses 2 characters and becomes
                            // "3,1415".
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
    }
}
