namespace Sage.PL.Reports.Services.Interfaces.Commands
{
    /// <summary>
    /// How a navigation command treats the history of screens.
    /// </summary>
    public enum NavigationCommandKind
    {
        /// <summary>Records the screen shown before.</summary>
        SetView,

        /// <summary>Takes the last screen back from the history.</summary>
        Return,

        /// <summary>Empties the history.</summary>
        Home
    }
}
