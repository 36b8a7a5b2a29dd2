using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Interfaces;

namespace Sage.PL.Reports.Services.Services.Machines
{
    /// <summary>
    /// A machine in its machine centre (either may be absent) as the worker picks it, with the
    /// state of the selected operation on it.
    /// </summary>
    public class MergedMachines : NotifyPropertyChanged, INullViewItem
    {
        private OperationState? _operationState;
        private object _brush;

        public MergedMachines(Machine machine, MachineCenter machineCenter)
        {
            Machine = machine;
            MachineCenter = machineCenter;
        }

        public Machine Machine { get; }

        public MachineCenter MachineCenter { get; }

        public OperationState? OperationState
        {
            get => _operationState;
            set
            {
                _operationState = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The group colour (a WPF Brush), kept as object so that the class loads without WPF.
        /// </summary>
        public object Brush
        {
            get => _brush;
            set
            {
                _brush = value;
                OnPropertyChanged();
            }
        }
    }
}
