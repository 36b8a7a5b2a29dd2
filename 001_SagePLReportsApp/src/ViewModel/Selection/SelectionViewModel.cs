/*
 * Reusable paged picker: a caller fills ItemsSource, grid size, templates and ReturnFunc, and the
 * view binds to the paged ViewList. On load it may lock the shell's navigation, logout and
 * scanning, marks itself active, and builds paging on the UI dispatcher with Columns times Rows
 * items per page. Choosing an item stores it in Result, unwrapping a SelectionItem, and clears
 * IsActive. Unload clears IsActive, calls ReturnFunc with null, and re-enables the shell while
 * putting back the scan command captured at load, so Loaded must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Sage.PL.Reports.Common.Navigation;
using Sage.PL.Reports.Common.PaginationBase;
using Sage.PL.Reports.Common.PaginationBase.Commands;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.ExceptionHandling;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using Sage.PL.Reports.Model.Notes;

namespace Sage.PL.Reports.App.ViewModel.Selection
{
    public class SelectionViewModel : PageViewModelBase, IViewModel, ISelectionViewModel
    {
        #region Fields

        private readonly IShellViewModel _shellViewModel;
        private readonly ISettingsService _settingsService;
        private readonly IUserRepository _userRepository;
        private readonly IJobService _jobService;
        /// <summary>
        /// Holds the shell's scan command as it was at load; the cast throws if the shell's command
        /// is not an AwaitableCommand.
        /// </summary>
        private AwaitableCommand ScanCommand;
        private DataTemplate _buttonTemplate;
        private int _columns;
        /// <summary>
        /// Columns starts at 0, so unless a caller sets it, ItemPerPage becomes 0; with Columns 3
        /// and the default 4 rows a page holds 12 items.
        /// </summary>
        private int _rows = 4;
        private int _firstColumn;
        private IEnumerable<object> _itemsSource;
        private DataTemplate _firstColumnControlTemplate;
        #endregion
        #region Properties
        public DataTemplate ButtonTemplate
        {
            get => _buttonTemplate;
            set
            {
                _buttonTemplate = value;
                OnPropertyChanged();
            }
        }

        public int Columns
        {
            get => _columns;
            set
            {
                _columns = value;
                OnPropertyChanged();
            }
        }
        public int Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                OnPropertyChanged();
            }
        }

        public int FirstColumn
        {
            get => _firstColumn;
            set
            {
                _firstColumn = value;
                OnPropertyChanged();
            }
        }


        public AwaitableCommand UnloadedCommand { get; }
        public AwaitableCommand LoadedCommand { get; }
        #endregion
        #region ISelectionViewModel

        public Func<List<object>, NavigationDataTemplate> ReturnFunc { get; set; }
        /// <summary>
        /// Stays set after unload; ReturnFunc is not given it and receives null instead.
        /// </summary>
        public object Result { get; set; }

        public bool IsActive { get; set; }

        public ICommand ItemSelectedCommand { get; set; }

        public DataTemplate FirstColumnControlTemplate
        {
            get => _firstColumnControlTemplate;
            set
            {
                _firstColumnControlTemplate = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<object> ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                OnPropertyChanged();
            }
        }

        public string SelectionName { get; set; }

        #endregion

        #region Konstruktor
        public SelectionViewModel(IShellViewModel shellViewModel, ISettingsService settingsService, IUserRepository userRepository, IJobService jobService)
        {
            NextPageCommand = new NextPageCommand(this);
            PreviousPageCommand = new PreviousPageCommand(this);
            PreviousPageEnabled = false;
            LoadedCommand = new AwaitableCommand(Loaded, true);
            UnloadedCommand = new AwaitableCommand(UnLoaded);
            // Selection only records the result and deactivates; it neither navigates nor calls
            // ReturnFunc.
            ItemSelectedCommand = new AwaitableCommand((c => {
                if (c is SelectionItem selectionItem)
                {
                    //Uwzględniamy możliwość zapisywania jak i przekazywania typu obiektu
                    Result = selectionItem.ObjectData;
                }
                else
                {
                    Result = c;
                }

                IsActive = false;
                return Task.CompletedTask;
            }));
            _shellViewModel = shellViewModel;
            _settingsService = settingsService;
            _userRepository = userRepository;
            _jobService = jobService;
        }

        #endregion

        #region Commands
        private Task Loaded()
        {
            ScanCommand = (AwaitableCommand)_shellViewModel.CodeScannedCommand;

            // When notes are required, the list's items hold worker notes, the job has a nonzero
            // QTYRotten, and the finished job's comment, freshly read from the job service, is
            // empty, then navigation, logout and scanning stay blocked until this screen unloads.
            if (_settingsService.GetSettingRequireNotes() && ItemsSource?.OfType<SelectionItem>().Any(i => i.ObjectData is WorkerNote) == true &&
                _userRepository.SelectedUser.StartedJob.FinishedJob.QTYRotten != 0 && string.IsNullOrEmpty(_jobService.GetStartedJobWithWithFinshedJobAndPlanedJobById(_userRepository.SelectedUser.StartedJob.Id).FinishedJob.Comments))
            {
                // Because && short-circuits, the job service is only queried when the setting,
                // note items and nonzero QTYRotten checks all pass.
                _shellViewModel.NaviagtionButtonsEnabled = false;
                _shellViewModel.IsLogoutEnabled = false;
                // Scans during the lock reach EmptyCommand, which ignores them.
                _shellViewModel.CodeScannedCommand = new AwaitableCommand(EmptyCommand);
            }

            IsActive = true;
            // Invoke runs MakePagination synchronously on the UI thread; if there is no
            // Application or dispatcher, paging is not built and ViewList keeps its previous
            // value.
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                MakePagination();
            });

            return Task.CompletedTask;
        }

        private void MakePagination()
        {
            // Any exception here is reported, leaving paging in whatever state it had reached.
            try
            {
                ViewList = new CollectionViewSource();
                ViewList.Source = ItemsSource;
                CurrentPage = 1;
                ItemPerPage = Columns * Rows;
                // A null ItemsSource counts as zero items.
                TotalPages = CalculateTotalPages(ItemsSource?.Count() ?? 0);
                NextPageCommand.CanExecute(null);
                // The filter is attached only after the page size and page count are set.
                ViewList.Filter += view_Filter;
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e);
            }
        }

        private Task UnLoaded()
        {
            IsActive = false;

            // The function's return value is discarded.
            ReturnFunc?.Invoke(null);

            _shellViewModel.NaviagtionButtonsEnabled = true;
            _shellViewModel.IsLogoutEnabled = true;
            // Runs whether or not the lock was applied, so the shell always gets back the command
            // captured at load.
            _shellViewModel.CodeScannedCommand = ScanCommand;

            return Task.CompletedTask;
        }
        private Task EmptyCommand(object arg)
        {
            return Task.CompletedTask;
        }
        #endregion
    }

}
