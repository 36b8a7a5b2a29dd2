using System.Collections.ObjectModel;
using Sage.PL.Reports.DAL.PMF.Context;

namespace Sage.PL.Reports.Services.Interfaces.Database
{
    /// <summary>
    /// The firm databases the panel can work on and the EF6 context of the chosen one.
    /// </summary>
    public interface IDatabaseRepository
    {
        ObservableCollection<Model.Database> Databases { get; set; }

        /// <summary>
        /// The database chosen on the login screen; it is remembered for the next start.
        /// </summary>
        Model.Database SelectedDatabase { get; set; }

        /// <summary>
        /// Selects the database remembered from the last run, if it is among Databases.
        /// </summary>
        Model.Database GetLastDatabase();

        /// <summary>
        /// Makes the database the one whose context GetDbContext hands out, and selects it.
        /// </summary>
        void SetDbContext(Model.Database database);

        /// <summary>
        /// A new context for one unit of work on the database given to SetDbContext (the caller
        /// disposes it); null while no database has been set.
        /// </summary>
        PMFContext GetDbContext();
    }
}
