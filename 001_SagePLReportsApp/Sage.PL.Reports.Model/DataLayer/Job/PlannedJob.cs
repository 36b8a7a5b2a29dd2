using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Model.DataLayer.Job
{
    /// <summary>
    /// Operation planned for a worker, optionally on a machine (MF.ProductionOrderPlannedJob).
    /// </summary>
    public class PlannedJob : NotifyPropertyChanged
    {
        private JobStatus _jobStatus;
        private bool _operationCompleted;
        private object _stateOperationInfo;
        private CardViewButtonDescription _buttonDescription;

        public int Id { get; set; }

        public int OrderID { get; set; }

        /// <summary>
        /// The order operation (column OrderOperationID).
        /// </summary>
        public int? OperationID { get; set; }

        public OrderOperation OrderOperation { get; set; }

        public int? WorkerID { get; set; }

        public int? MachineID { get; set; }

        /// <summary>
        /// Column Status.
        /// </summary>
        public JobStatus JobStatus
        {
            get => _jobStatus;
            set
            {
                _jobStatus = value;
                OnPropertyChanged();
            }
        }

        public bool OperationCompleted
        {
            get => _operationCompleted;
            set
            {
                _operationCompleted = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The job's started job, matched by the screen; not stored here.
        /// </summary>
        public StartedJob StartedJob { get; set; }

        /// <summary>
        /// State text of the operation for the card; not stored.
        /// </summary>
        public object StateOperationInfo
        {
            get => _stateOperationInfo;
            set
            {
                _stateOperationInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The card's action button; not stored.
        /// </summary>
        public CardViewButtonDescription ButtonDescription
        {
            get => _buttonDescription;
            set
            {
                _buttonDescription = value;
                OnPropertyChanged();
            }
        }
    }
}
