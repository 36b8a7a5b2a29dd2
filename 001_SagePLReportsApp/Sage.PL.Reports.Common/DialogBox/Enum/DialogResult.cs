namespace Sage.PL.Reports.DialogBox.Enum
{
    /// <summary>
    /// The worker's answer to a dialog. Closing an OkCancel or YesNo dialog without a button
    /// answers Cancel or No.
    /// </summary>
    public enum DialogResult
    {
        Ok,
        Cancel,
        Yes,
        No
    }
}
