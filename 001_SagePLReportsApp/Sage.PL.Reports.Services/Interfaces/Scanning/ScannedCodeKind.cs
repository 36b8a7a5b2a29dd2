namespace Sage.PL.Reports.Services.Interfaces.Scanning
{
    /// <summary>
    /// What the panel took a scanned code for.
    /// </summary>
    public enum ScannedCodeKind
    {
        /// <summary>Not used by the panel (scanned on the login screen).</summary>
        Ignored,

        /// <summary>An order's document number: the order is looked up and its work card shown.</summary>
        OrderNumber
    }
}
