using System.Windows;
using Sage.PL.Reports.DialogBox.Enum;

namespace Sage.PL.Reports.DialogBox
{
    /// <summary>
    /// What a dialog shows. YesButtonText replaces the caption of the OK or Yes button; without
    /// FadeOptions the dialog stays until answered.
    /// </summary>
    public class DialogParams
    {
        public DialogButtons DialogButtons { get; set; }

        public string Text { get; set; }

        public TextAlignment TextAlignment { get; set; } = TextAlignment.Center;

        public string YesButtonText { get; set; }

        public FadeOptions FadeOptions { get; set; }
    }
}
