/*
 * Runs a two-step picker: when loaded, the `SelectionType` value chooses between listing the
 * operations of the selected order and listing machine and machine-center pairings. Picking an
 * operation stores it in `OrderRepository` and rebuilds the same page with pairings for that
 * operation. Picking a pairing or the null item stores it, or null, in `MachineCenterRepository`
 * and navigates back. When the settings forbid unassigned machines, a pairing can be chosen
 * automatically from the operation's machine, or the list is narrowed to the operation's machine
 * center. Otherwise every pairing is listed with a null item. Unloading clears the title that the
 * machine step sets.
 */
using GalaSoft.MvvmLight.Ioc;
using Sage.PL.Reports.App.View.Orders.Picking.Selection.Machine;
using Sage.PL.Reports.App.View.Selection;
using Sage.PL.Reports.App.View.Selection.Machine;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Interfaces;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.PaginationBase;
using Sage.PL.Reports.Common.PaginationBase.Commands;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces.Machines;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Scanning;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Services.Machines;
using Sage.PL.Reports.Services.Settings;

namespace Sage.PL.Reports.App.ViewModel.WorkCard
{
    public sealed class WorkCardSelectionViewModel : PageViewModelBase, IViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IJobService _jobService;
        private readonly IUserRepository _userRepository;
        private readonly ISettingsService _settingsService;
        private readonly IOrderService _orderService;
        /// <summary>
        /// Backing field for `LoadedCommand`, so replacing the command raises a change
        /// notification.
        /// </summary>
        private ICommand _loadedCommand;

        public WorkCardSelectionViewModel(IOrderRepository orderRepository,
            IMachineCenterRepository machineCenterRepository,
            INavigationService navigationService,
            IJobService jobService,
            ILanguageManager languageManager,
            IUserRepository userRepository,
            ISettingsService settingsService,
            IOrderService orderService)
        {
            NextPageCommand = new NextPageCommand(this);
            PreviousPageCommand = new PreviousPageCommand(this);
            _userRepository = userRepository;
            _settingsService = settingsService;
            _jobService = jobService;
            _orderService = orderService;
            _navigationService = navigationService;
            OrderRepository = orderRepository;
            MachineCenterRepository = machineCenterRepository;
            LanguageManager = languageManager;
            SelectItemCommand = new AwaitableCommand(SelectItem);
            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
        }

        /// <summary>
        /// Clears the navigation title set in `MachineLoaded`.
        /// </summary>
        private Task Unloaded()
        {
            _navigationService.Title = "";
            return Task.CompletedTask;
        }

        public AwaitableCommand UnloadedCommand { get; set; }

        private async Task Loaded(object arg)
        {
            // Selection types other than `Operation` and `Machine` leave the page untouched.
            switch (SelectionType)
            {
                case SelectionType.Operation:
                    await OperationLoaded(null).ConfigureAwait(true);
                    break;
                case SelectionType.Machine:
                    // Paging is reset here and again inside `MachineLoaded`, which also runs
                    // straight after an operation is picked.
                    CurrentPage = 1;
                    ItemPerPage = 15;
                    await MachineLoaded().ConfigureAwait(true);
                    break;
            }
        }

        public ICommand SelectItemCommand { get; }

        public ICommand LoadedCommand
        {
            get => _loadedCommand;
            private set
            {
                _loadedCommand = value;
                OnPropertyChanged(nameof(LoadedCommand));
            }
        }

        public IMachineCenterRepository MachineCenterRepository { get; }

        public ILanguageManager LanguageManager { get; }

        public IOrderRepository OrderRepository { get; }

        public SelectionType SelectionType { get; set; }

        private Task OperationLoaded(object arg)
        {
            if (OrderRepository.SelectedOrder != null)
            {
                // Reloads the order by its `DocNumber`, so the operations come from the service
                // and not from the stored copy. If nothing is returned, `SelectedOrder` becomes
                // null.
                OrderRepository.SelectedOrder = _orderService.GetOrder(OrderRepository.SelectedOrder.DocNumber);
            }

            // A new view replaces the old one on each load, so the filter has to be attached again
            // just below.
            ViewList = new CollectionViewSource()
            {
                Source = OrderRepository.SelectedOrder?.OrderOperations.ToList(),

            };
            CurrentPage = 1;
            ItemPerPage = 15;
            // With no order, or none found for its number, the list is empty.
            TotalPages = CalculateTotalPages(OrderRepository.SelectedOrder?.OrderOperations.Count ?? 0);

            ViewList.Filter += view_Filter;
            PreviousPageEnabled = false;

            NextPageCommand.CanExecute(null);

            return Task.CompletedTask;
        }

        private async Task SelectItem(object arg)
        {
            switch (arg)
            {
                // Picking an operation does not navigate. The page is rebuilt with the pairings
                // for that operation.
                case OrderOperation orderOperation:
                    OrderRepository.SelectedOperation = orderOperation;
                    await MachineLoaded().ConfigureAwait(false);
                    break;
                case MergedMachines mergedMachines:
                    MachineCenterRepository.SelectedMergedMachines = mergedMachines;
                    await _navigationService.ReturnCommand.ExecuteAsync(null).ConfigureAwait(false);
                    break;
                // The null item stands for no machine: it clears the stored pairing and returns.
                case NullViewItem _:
                    MachineCenterRepository.SelectedMergedMachines = null;
                    await _navigationService.ReturnCommand.ExecuteAsync(null).ConfigureAwait(false);
                    break;
            }
        }

        private Task MachineLoaded()
        {
            // Starts empty. It stays empty when a pairing is picked automatically, and the view is
            // still rebuilt with zero items.
            var machineCollection = new ObservableCollection<INullViewItem>();
            _navigationService.Title = LanguageManager.CommonManager.SelectMachineCenter;

            if (!_settingsService.GetSettingCanSelectUnassignedMachines())
            {
                // Only runs when the settings forbid unassigned machines. `SelectedOperation` must
                // already be set, because it is dereferenced here.
                if (OrderRepository.SelectedOperation.MachineCenterId.HasValue)
                {
                    if (OrderRepository.SelectedOperation.Machine != null)
                    {
                        // Needs both the machine ID and the center ID to match. With no match
                        // `mergedMachines` is null, which matches no case in `SelectItem`, so
                        // nothing is stored and no navigation happens.
                        var mergedMachines = MachineCenterRepository.MergedMachinesCollection.FirstOrDefault(c =>
                            c.Machine.ID == OrderRepository.SelectedOperation.Machine.ID &&
                            c.MachineCenter.ID == OrderRepository.SelectedOperation.MachineCenterId);

                        SelectItem(mergedMachines).ConfigureAwait(true);
                    }
                    else
                    {
                        try
                        {
                            // Keeps only the pairings of the operation's machine center. They are
                            // cast to `INullViewItem` so the collection can also hold the null
                            // item.
                            machineCollection = MachineCenterRepository.MergedMachinesCollection?
                                .Where(c => c.MachineCenter?.ID == OrderRepository.SelectedOperation.MachineCenterId).Cast<INullViewItem>().ToObservableCollection();
                            // A stored pairing from another center is cleared, so the selection
                            // never points outside the shown list.
                            if (MachineCenterRepository.SelectedMergedMachines != null && !machineCollection.Contains(MachineCenterRepository.SelectedMergedMachines))
                            {
                                MachineCenterRepository.SelectedMergedMachines = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            // On any exception, `machineCollection` keeps its earlier value and
                            // `AddNullItem` adds every pairing and a null item to it.
                            AddNullItem();
                        }
                    }
                }
                else
                {
                    try
                    {
                        // An operation with no machine center is matched to a pairing with the
                        // same machine and no center. Entries that are null or have no machine are
                        // skipped first.
                        var mergedMachines = MachineCenterRepository.MergedMachinesCollection.Where(c => c?.Machine != null).FirstOrDefault(c =>
                            c.Machine.ID == OrderRepository.SelectedOperation.Machine.ID && c?.MachineCenter == null);
                        SelectItem(mergedMachines).ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        AddNullItem();
                    }
                }
            }
            else
            {
                // When unassigned machines are allowed, every pairing is listed together with the
                // null item.
                AddNullItem();
            }

            ViewList = new CollectionViewSource();
            ViewList.Source = machineCollection;
            TotalPages = CalculateTotalPages(machineCollection.Count);
            // Job states are requested for exactly the listed items, for the selected user and
            // operation. `SelectedUser` must therefore be set.
            _jobService.GetJobStatesOnMachinesInOperation(_userRepository.SelectedUser.ID, OrderRepository.SelectedOperation.ID, machineCollection);
            CurrentPage = 1;
            ItemPerPage = 15;

            ViewList.Filter += view_Filter;
            PreviousPageEnabled = false;

            NextPageCommand.CanExecute(null);
            ApplyBrushes();
            return Task.CompletedTask;

            // Adds every pairing from the repository to `machineCollection`, if it has any, and
            // then a `NullViewItem`, which always comes last.
            void AddNullItem()
            {
                if (MachineCenterRepository?.MergedMachinesCollection != null)
                {
                    var list = MachineCenterRepository?.MergedMachinesCollection?.ToList();
                    foreach (var item in list)
                    {
                        machineCollection.Add(item);
                    }
                }

                if (machineCollection != null)
                    machineCollection.Add(new NullViewItem());
            }
        }

        private Task ApplyBrushes()
        {
            // Groups the pairings by machine-center ID. Pairings without a center form one group
            // keyed by null.
            var groupedMachines = MachineCenterRepository.MergedMachinesCollection.GroupBy(c => c.MachineCenter?.ID);
            var counter = 1;
            foreach (var group in groupedMachines)
            {
                // Cycles three brushes over the groups in order. For example, groups 1 and 4 get
                // the first brush, groups 2 and 5 the second, and groups 3 and 6 the third, so
                // neighbouring groups always differ.
                if (counter % 3 == 1)
                {
                    foreach (var gm in group)
                    {
                        gm.Brush = "#3C424F".ToSolidColorBrush();
                    }
                }
                else if (counter % 3 == 2)
                {
                    foreach (var gm in group)
                    {
                        gm.Brush = "#425680".ToSolidColorBrush();
                    }
                }
                else if (counter % 3 == 0)
                {
                    foreach (var gm in group)
                    {
                        gm.Brush = "#0F1013".ToSolidColorBrush();
                    }
                }

                counter++;
            }

            return Task.CompletedTask;
        }
    }
}
