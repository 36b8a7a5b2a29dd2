namespace Sage.PL.Reports.Model.Messages
{
    /// <summary>
    /// Asks the shell to put the focus back on the barcode field.
    /// </summary>
    public class SetFocusMessage
    {
    }

    /// <summary>
    /// Asks the work card to re-read its texts (machine, operation, due date).
    /// </summary>
    public class RefreshWorkCardMessage
    {
    }
}
