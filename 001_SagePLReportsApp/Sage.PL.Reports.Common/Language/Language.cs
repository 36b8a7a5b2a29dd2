namespace Sage.PL.Reports.Common.Language
{
    /// <summary>
    /// Languages of the panel's texts.
    /// </summary>
    public enum Language
    {
        Polish,
        English
    }
}
