using System;
using Sage.PL.Reports.Model.DataLayer.Job;

namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Reporting work: starting the selected operation, stopping or finishing it.
    /// </summary>
    public interface IReportServices
    {
        /// <summary>
        /// Document number of the order of the worker's latest started job.
        /// </summary>
        string GetLastUserOrderNumberForJob();

        /// <summary>
        /// Starts the selected operation for the logged-in worker on the selected machine (or
        /// returns the worker's job already running there); null when refused.
        /// </summary>
        StartedJob TryStartOperation();

        /// <summary>
        /// Records the worker's started job as stopped (finish false) or finished with the good
        /// and scrap quantity; Item2 is the reason when it is refused.
        /// </summary>
        Tuple<bool, string> StopOperation(bool finish, double good, double scrap);
    }
}
