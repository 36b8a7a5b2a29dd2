/*
 * Fills the dialog's window from DialogParams and two captions chosen by the caller. It closes
 * when a button sets DialogResult or, when FadeOptions gives a positive time, after its opacity
 * fades from 1 to 0.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Sage.PL.Reports.DialogBox
{
    /// <summary>
    /// The dialog's window: the text, an affirmative button (DialogResult true) and, when a
    /// caption is given for it, a negative one (false).
    /// </summary>
    public partial class DialogWindow : Window
    {
        public DialogWindow(DialogParams dialogParams, string affirmativeCaption, string negativeCaption)
        {
            InitializeComponent();
            MessageText.Text = dialogParams.Text;
            MessageText.TextAlignment = dialogParams.TextAlignment;
            AffirmativeButton.Content = affirmativeCaption;
            NegativeButton.Content = negativeCaption;
            // A null negative caption hides that button, so an OK dialog shows a single button.
            NegativeButton.Visibility = negativeCaption == null ? Visibility.Collapsed : Visibility.Visible;

            // With no FadeOptions, or a FadeTime of zero or less, the dialog stays open until
            // answered; a FadeTime of 2 starts a two-second fade once the window has loaded.
            var fadeTime = dialogParams.FadeOptions?.FadeTime ?? 0;
            if (fadeTime > 0)
            {
                Loaded += (sender, e) => FadeOut(fadeTime);
            }
        }

        private void FadeOut(double seconds)
        {
            var fade = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(seconds));
            fade.Completed += (sender, e) =>
            {
                // A button may already have closed the window before the fade ends, so Close runs
                // only while the window is still shown.
                if (IsVisible)
                {
                    Close();
                }
            };
            BeginAnimation(OpacityProperty, fade);
        }

        private void AffirmativeButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void NegativeButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
