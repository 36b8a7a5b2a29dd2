using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Services.Machines;

namespace Sage.PL.Reports.Services.Interfaces.Machines
{
    /// <summary>
    /// Machine centres and machines of the selected database, and the machine chosen for work.
    /// </summary>
    public interface IMachineCenterRepository
    {
        /// <summary>
        /// Setting it lists each centre's machines (a centre with none as the centre alone) in
        /// MergedMachinesCollection.
        /// </summary>
        IEnumerable<MachineCenter> MachineCenters { get; set; }

        IEnumerable<MachineCenter> GetMachineCenters();

        IEnumerable<MergedMachines> GetMachinesWithoutMachineCenter();

        ObservableCollection<MergedMachines> MergedMachinesCollection { get; set; }

        MergedMachines SelectedMergedMachines { get; set; }
    }
}
