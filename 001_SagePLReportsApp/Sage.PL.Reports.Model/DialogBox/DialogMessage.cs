namespace Sage.PL.Reports.Model.DialogBox
{
    /// <summary>
    /// Text a dialog shows to the worker.
    /// </summary>
    public class DialogMessage
    {
        public string MessageToUser { get; set; }
    }
}
