namespace Sage.PL.Reports.Common.Language.Message
{
    /// <summary>
    /// Sent through the messenger after the panel's language has been switched, so that texts
    /// built in code are built again.
    /// </summary>
    public class LanguageChangedMessage
    {
    }
}
