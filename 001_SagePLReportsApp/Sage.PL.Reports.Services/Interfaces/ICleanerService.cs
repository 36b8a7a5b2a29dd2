namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Forgets the selections of the work card.
    /// </summary>
    public interface ICleanerService
    {
        /// <summary>
        /// The work card and the logged-in worker's job and own operations.
        /// </summary>
        void CleanAll();

        /// <summary>
        /// Order, operation and machine.
        /// </summary>
        void CleanWorkCardView();

        void CleanSelectedOperation();
    }
}
