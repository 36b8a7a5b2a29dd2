namespace Sage.PL.Reports.DialogBox.Enum
{
    /// <summary>
    /// Buttons a dialog offers.
    /// </summary>
    public enum DialogButtons
    {
        OK,
        OkCancel,
        YesNo
    }
}
