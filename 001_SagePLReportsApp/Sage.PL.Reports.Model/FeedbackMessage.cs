using Sage.PL.Reports.Model.DialogBox;

namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// Outcome of an action, with the text shown to the worker.
    /// </summary>
    public class FeedbackMessage : DialogMessage
    {
        public bool IsSuccess { get; set; }
    }
}
