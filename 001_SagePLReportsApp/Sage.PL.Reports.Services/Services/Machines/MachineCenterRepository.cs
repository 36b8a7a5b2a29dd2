/*
 * Holds the machine centres the user works with, the flat list of MergedMachines items that
 * screens bind to, and the chosen item. Assigning MachineCenters queries the machines of those
 * centres and replaces MergedMachinesCollection with a new collection on every assignment. The two
 * Get methods only read from a new context and leave the held state unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Machines;

namespace Sage.PL.Reports.Services.Services.Machines
{
    /// <summary>
    /// Machines (MF.ProductionMachine) and machine centres (MF.ProductionMachineCenter).
    /// </summary>
    public class MachineCenterRepository : NotifyPropertyChanged, IMachineCenterRepository
    {
        private readonly IDatabaseRepository _databaseRepository;
        private IEnumerable<MachineCenter> _machineCenters = new List<MachineCenter>();
        private ObservableCollection<MergedMachines> _mergedMachinesCollection = new ObservableCollection<MergedMachines>();
        private MergedMachines _selectedMergedMachines;

        public MachineCenterRepository(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        public IEnumerable<MachineCenter> MachineCenters
        {
            get => _machineCenters;
            set
            {
                // Null is stored as an empty list, so after an assignment the getter never returns
                // null.
                _machineCenters = value ?? new List<MachineCenter>();
                var ids = _machineCenters.Select(c => c.ID).ToList();
                List<Machine> machines;
                using (var context = _databaseRepository.GetDbContext())
                {
                    // Loads only the machines that belong to one of the given centres, sorted by
                    // name; a machine with no centre is excluded.
                    machines = context.Machines.AsNoTracking().Where(m => m.MachineCenterID.HasValue && ids.Contains(m.MachineCenterID.Value))
                        .OrderBy(m => m.Name).ToList();
                }

                // Each centre contributes its machines in name order, or a single item with a null
                // Machine when it has none, so an empty centre can still be picked. E.g. centre A
                // with machines M2 and M1, followed by an empty centre B, gives A/M1, A/M2,
                // B/null.
                MergedMachinesCollection = _machineCenters.SelectMany(center =>
                {
                    var own = machines.Where(m => m.MachineCenterID == center.ID).Select(m => new MergedMachines(m, center)).ToList();
                    return own.Count > 0 ? own : new List<MergedMachines> { new MergedMachines(null, center) };
                }).ToObservableCollection();
                OnPropertyChanged();
            }
        }

        public IEnumerable<MachineCenter> GetMachineCenters()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return context.MachineCenters.AsNoTracking().OrderBy(c => c.Name).ToList();
            }
        }

        public IEnumerable<MergedMachines> GetMachinesWithoutMachineCenter()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // The first ToList runs the query so the wrappers are built in memory, because
                // LINQ to Entities cannot call a constructor with parameters. These items have a
                // null MachineCenter.
                return context.Machines.AsNoTracking().Where(m => m.MachineCenterID == null).OrderBy(m => m.Name).ToList()
                    .Select(m => new MergedMachines(m, null)).ToList();
            }
        }

        public ObservableCollection<MergedMachines> MergedMachinesCollection
        {
            get => _mergedMachinesCollection;
            set
            {
                _mergedMachinesCollection = value;
                OnPropertyChanged();
            }
        }

        public MergedMachines SelectedMergedMachines
        {
            get => _selectedMergedMachines;
            set
            {
                _selectedMergedMachines = value;
                OnPropertyChanged();
            }
        }
    }
}
