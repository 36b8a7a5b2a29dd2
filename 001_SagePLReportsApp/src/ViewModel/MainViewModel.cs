/*
 * Builds the main menu and routes its buttons to views. Four fixed buttons are inserted once into
 * Buttons, each carrying NavigateCommand and a view name as CommandParameter. Navigate turns that
 * name into a view switch and picks the grid or card variant of user operations from settings. A
 * messenger subscription re-captions those buttons by their CommandParameter whenever the language
 * changes, so the parameter strings in SetButtons, in that handler and in Navigate must match.
 * Load also refreshes the machine collections and writes the task bar setting to a file, ignoring
 * errors in both steps.
 */
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.Message;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Machines;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Sage.PL.Reports.App.ViewModel
{
	public class MainViewModel : NotifyPropertyChanged, IViewModel
	{
		private readonly IKeyboardServices _keyboardServices;

		private readonly IMachineCenterRepository _machineCenterRepository;

		private readonly ISettingsService _settingsService;

		private AwaitableCommand _documentationCommand;

		private AwaitableCommand _navigateCommand;

		/// <summary>
		/// Set once SetButtons has inserted all four buttons. LoadedCommand and
		/// GetExternalButtonsCommand both call SetButtons, and this flag keeps a later call from
		/// inserting the buttons again.
		/// </summary>
		private bool _initialized;
		private readonly INavigationService _navigationService;
		private AwaitableCommand _loadedCommand;

		/// <summary>
		/// Created empty so SetButtons and the language handler can work with it from the start.
		/// Replacing it through the property raises a change notification.
		/// </summary>
		private ObservableCollection<ButtonDescription> _buttons = new ObservableCollection<ButtonDescription>();

		public ILanguageManager LanguageManager { get; }

		public AwaitableCommand DocumentationCommand
		{
			get => _documentationCommand;
			set
			{
				_documentationCommand = value;
				OnPropertyChanged(nameof(DocumentationCommand));
			}
		}

		public AwaitableCommand LoadedCommand
		{
			get => _loadedCommand;
			set
			{
				_loadedCommand = value;
				OnPropertyChanged(nameof(LoadedCommand));
			}
		}

		public AwaitableCommand NavigateCommand
		{
			get => _navigateCommand;
			set
			{
				_navigateCommand = value;
				OnPropertyChanged(nameof(NavigateCommand));
			}
		}

		public ObservableCollection<ButtonDescription> Buttons
		{
			get => _buttons;
			set
			{
				_buttons = value;
				OnPropertyChanged(nameof(Buttons));
			}
		}

		public AwaitableCommand GetExternalButtonsCommand { get; set; }

		public MainViewModel(IKeyboardServices keyboardServices, INavigationService navigationService, IMachineCenterRepository machineCenterRepository, ISettingsService settingsService, ILanguageManager languageManager, IMessenger messenger)
		{
			LanguageManager = languageManager;
			_keyboardServices = keyboardServices;
			_machineCenterRepository = machineCenterRepository;
			_settingsService = settingsService;
			_navigationService = navigationService;
			LoadedCommand = new AwaitableCommand(Load);
			// The command awaits a separate task started with Task.Factory.StartNew that calls
			// Navigate, instead of running Navigate inline.
			NavigateCommand = new AwaitableCommand(x => Task.Factory.StartNew(() => Navigate(x)));
			// Uses the same Navigate path as the menu's documentation button, with the view name
			// fixed.
			DocumentationCommand = new AwaitableCommand(() => Task.Factory.StartNew(() => Navigate("GetOrderDocumentationView")));
			GetExternalButtonsCommand = new AwaitableCommand(SetButtons);
			// Captions are matched by CommandParameter text, so buttons with any other parameter
			// keep their captions. Null buttons or parameters are skipped, and any exception is
			// shown in a message box instead of leaving the handler.
			messenger.Register<LanguageChangedMessage>(this, (x) =>
			{
				try
				{
					foreach (var button in Buttons)
					{
						if (button != null && button.CommandParameter != null)
						{
							if (button.CommandParameter.ToString() == "GetOrderView")
							{
								button.Caption = LanguageManager.MainManager.WorkCard;
							}
							else
							if (button.CommandParameter.ToString() == "UserOperationsView")
							{
								button.Caption = LanguageManager.MainManager.OwnOperations;
							}
							else
							if (button.CommandParameter.ToString() == "GetOrderDocumentationView")
							{
								button.Caption = LanguageManager.MainManager.Documentation;
							}
							else
							if (button.CommandParameter.ToString() == "GetOrderBomView")
							{
								button.Caption = LanguageManager.MainManager.InventoryOperations;
							}
						}
					}
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
				}

			});
		}

		/// <summary>
		/// Buttons are set first, then the keyboard is closed. Each later step has its own try
		/// block, so a failure in the machine lookup does not stop the settings file from being
		/// written.
		/// </summary>
		private Task Load()
		{
			SetButtons();

			// Target is a file named "ShowTaskBarInPanel" in the all-users Common Documents
			// folder.
			var showBarInPageFile = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "ShowTaskBarInPanel");
			_keyboardServices.CloseKeyboard(null);

			try
			{
				_machineCenterRepository.MachineCenters = _machineCenterRepository.GetMachineCenters();
				var machinesWithoutMachineCenter = _machineCenterRepository.GetMachinesWithoutMachineCenter();
				// Machines with no machine center are appended to whatever
				// MergedMachinesCollection already holds, and the combined sequence becomes a new
				// ObservableCollection.
				_machineCenterRepository.MergedMachinesCollection =
					_machineCenterRepository.MergedMachinesCollection.Concat(machinesWithoutMachineCenter).ToObservableCollection();
			}
			catch (Exception)
			{
				// ignored
			}

			try
			{
				var serializer = new XMLSerializer();

				// The setting is written as the ToString form of its value.
				var showBarInPageData = _settingsService.GetSettingShowTaskBar().ToString();
				serializer.Serialize(showBarInPageData, showBarInPageFile);
			}
			catch (Exception)
			{
				// ignored
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Inserts at fixed indexes 0 to 3. This puts the four menu buttons ahead of any items
		/// already in Buttons, in the order work card, inventory operations, documentation, own
		/// operations. For example, existing [X] becomes [W, I, D, O, X].
		/// </summary>
		private Task SetButtons()
		{
			try
			{
				if (_initialized)
				{
					return Task.CompletedTask;
				}

				string workCard = LanguageManager.MainManager.WorkCard;
				Buttons.Insert(0, new ButtonDescription
				{
					Caption = workCard,
					VectorIconPath = "M10,14H2c-0.5,0-1-0.4-1-1V1c0-0.6,0.4-1,1-1h9c0.5,0,1,0.4,1,1v5.2c-1.2,0.4-2,1.5-2,2.8" +
									 "    c0,0.8,0.3,1.5,0.8,2c-0.5,0.5-0.8,1.2-0.8,2V14z M3,2v1h7V2H3z M3,6v1h4V6H3z M8,4v1h2V4H8z M3,4v1h4V4H3z M13,11" +
									 "    c-1.1,0-2-0.9-2-2s0.9-2,2-2s2,0.9,2,2S14.1,11,13,11z M11,13c0-1.1,0.9-2,2-2c1.1,0,2,0.9,2,2v3h-4V13z",
					Command = NavigateCommand,
					CommandParameter = "GetOrderView"
				});

				string inventoryOperations = LanguageManager.MainManager.InventoryOperations;
				Buttons.Insert(1, new ButtonDescription
				{
					Caption = inventoryOperations,
					VectorIconPath = "M0,9c0-0.5,0.4-1,1-1h5c0.6,0,1,0.5,1,1v4c0,0.5-0.4,1-1,1H1c-0.6,0-1-0.5-1-1V9z M4,1" +
									 "  c0-0.6,0.5-1,1-1h6c0.6,0,1,0.4,1,1v5c0,0.6-0.5,1-1,1H5C4.4,7,4,6.6,4,6V1z M9,9c0-0.5,0.4-1,1-1h5c0.6,0,1,0.5,1,1v4" +
									 "  c0,0.5-0.4,1-1,1h-5c-0.6,0-1-0.5-1-1V9z M2.5,9v2l1-0.5l1,0.5V9H2.5z M11.5,9v2l1-0.5l1,0.5V9H11.5z M7,1v2l1-0.5L9,3V1H7z" +
									 " M0,15  h16v1H0V15z",
					Command = NavigateCommand,
					CommandParameter = "GetOrderBomView"
				});

				string docs = LanguageManager.MainManager.Documentation;
				Buttons.Insert(2, new ButtonDescription
				{
					Caption = docs,
					VectorIconPath =
						"M0,1c0-0.6,0.4-1,1-1h2c0.6,0,1,0.5,1,1v10c0,0.6-0.4,1-1,1H1c-0.6,0-1-0.5-1-1V1z M5,1" +
						"  c0-0.6,0.4-1,1-1h2c0.6,0,1,0.5,1,1v10c0,0.6-0.4,1-1,1H6c-0.6,0-1-0.5-1-1V1z M1,2v1h2V2H1z M6,2v1h2V2H6z M9.2,4" +
						"  C9,3.4,9.2,2.9,9.7,2.7l1.8-0.7c0.5-0.2,1.1,0,1.3,0.5l3,7.4c0.2,0.5,0,1.1-0.6,1.3l-1.8,0.7c-0.5,0.2-1.1,0-1.3-0.5L9.2,4z" +
						"   M10.5,4.5l0.4,0.9l1.9-0.7l-0.4-0.9L10.5,4.5z",
					Command = NavigateCommand,
					CommandParameter = "GetOrderDocumentationView"
				});

				string ownOperations = LanguageManager.MainManager.OwnOperations;
				Buttons.Insert(3, new ButtonDescription
				{
					Caption = ownOperations,
					VectorIconPath =
						"M0,2c0-0.6,0.4-1,1-1h2v1c0,0.6,0.5,1,1,1h4c0.5,0,1-0.4,1-1V1h2c0.6,0,1,0.4,1,1v13c0,0.6-0.5,1-1,1" +
						"  H1c-0.6,0-1-0.4-1-1V2z M4,0.5C4,0.2,4.2,0,4.5,0h3C7.8,0,8,0.2,8,0.5v1C8,1.8,7.8,2,7.5,2h-3C4.2,2,4,1.8,4,1.5V0.5z M8.2,5l-3,3" +
						"  L3.8,6.5L3,7.2l2.2,2.2L9,5.8L8.2,5z M8.2,9l-3,3l-1.5-1.5L3,11.2l2.2,2.2L9,9.8L8.2,9z",
					Command = NavigateCommand,
					CommandParameter = "UserOperationsView"
				});

				// Reached only after all four inserts succeed. An earlier exception is swallowed
				// and leaves the flag false.
				_initialized = true;
			}
			catch (Exception)
			{
				// ignored
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Non-string parameters are ignored. "UserOperationsView" maps to "GridUserOperationsView"
		/// or "CardsUserOperationsView" depending on the setting. Any other setting value, and
		/// every other view name, passes through unchanged.
		/// </summary>
		private void Navigate(object arg)
		{
			if (arg is string viewName)
			{
				if (viewName == "UserOperationsView")
				{
					switch (_settingsService.GetSettingUserOperationsViewType())
					{
						case UserOperationsViewType.Grid:
							viewName = "GridUserOperationsView";
							break;

						case UserOperationsViewType.Cards:
							viewName = "CardsUserOperationsView";
							break;
					}
				}

				_navigationService.SetViewCommand.Execute(viewName);
			}
		}
	}
}
