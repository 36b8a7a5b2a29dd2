/*
 * Backs a work card screen for the selected order. It shows the chosen machine or machine center
 * with its job state, the chosen operation with produced and planned quantities, the order due
 * date, and the gathered comments. It also offers commands that open the selection, history and
 * BOM views or start the operation. Selections live in the shared order, machine and user
 * repositories, so the three display texts are computed on read and refreshed by raising property
 * notifications on load, on refresh and language messages, and after a due date change. Starting
 * an operation runs a chain of checks before the report service is asked to start a job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Reports.App.ViewModel.WorkCard;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.ExceptionHandling;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.Language.Message;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Messages;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.WorkerPermissions;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Machines;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Services.Machines;


namespace Sage.PL.Reports.App.ViewModel {
public class WorkCardViewModel : NotifyPropertyChanged, IViewModel
{
	private readonly IDialogService _dialogService;
	private readonly IJobService _jobService;
	private readonly ILoginService _loginService;
	private readonly IReportServices _reportServices;
	private readonly IBarCodesService _barCodesService;
	private readonly IMessenger _messenger;
	private readonly IBomService _bomService;
	private readonly ISettingsService _settingsService;
	private readonly IOrderService _orderService;
	
	public IKeyboardServices KeyboardServices { get; }
	public IOrderRepository OrderRepository { get; }
	public INumericKeyboardServices NumericKeyboardServices { get; }
	public IUserRepository UserRepository { get; }
	public INavigationService NavigationService { get; }
	public IMachineCenterRepository MachineCenterRepository { get; }
	public ILanguageManager LanguageManager { get; }
	/// <summary>
	/// Holds the last text built by GetComments; it is rebuilt on load, after an operation check
	/// and before the comments are shown.
	/// </summary>
	private string _commentsMessage = string.Empty;


	/// <summary>
	/// Each dependency is kept for the life of the view model. The two messenger registrations use
	/// this instance as recipient and only re-raise notifications for the three computed texts, so
	/// bound views read them again with the current selection and language.
	/// </summary>
	public WorkCardViewModel(IKeyboardServices keyboardServices, IOrderRepository orderRepository, INumericKeyboardServices numericKeyboardServices, IUserRepository userRepository, IReportServices reportServices, INavigationService navigationService, IDialogService dialogService, IMachineCenterRepository machineCenterRepository, IJobService jobService, IBarCodesService barCodesService, IMessenger messenger, IBomService bomService, ISettingsService settingsService, ILanguageManager languageManager, IOrderService orderService, ILoginService loginService)
	{
		_reportServices = reportServices;
		_barCodesService = barCodesService;
		_messenger = messenger;
		_bomService = bomService;
		_settingsService = settingsService;
		_orderService = orderService;
		_loginService = loginService;
		KeyboardServices = keyboardServices;
		OrderRepository = orderRepository;
		NumericKeyboardServices = numericKeyboardServices;
		UserRepository = userRepository;
		NavigationService = navigationService;
		MachineCenterRepository = machineCenterRepository;
		LanguageManager = languageManager;
		_dialogService = dialogService;
		_jobService = jobService;

		LoadedCommand = new AwaitableCommand(Loaded);
		UnloadedCommand = new AwaitableCommand(Unloaded);
		GetOperationCommand = new AwaitableCommand(CheckOperationState);
		// The can-execute check is CanUserReport, so starting is only offered once an operation
		// with a non-blank name is selected; StartButtonClicked reads SelectedOperation without a
		// null check and depends on this.
		StartButtonCommand = new AwaitableCommand(StartButtonClicked, CanUserReport);
		// The shared selection becomes null, so SelectedMachineText returns the
		// select-machine-center prompt the next time it is read.
		ClearMachineCommand = new MyRelayCommand(x => MachineCenterRepository.SelectedMergedMachines = null);
		ShowCommentsCommand = new AwaitableCommand(ShowComments, true);
		GoToOperationHistoryCommand = new AwaitableCommand(GoToOperationHistory);
		GoToOperationSelectionCommand = new AwaitableCommand(GoToOperationSelection);
		GoToMachineSelectionCommand = new AwaitableCommand(GoToMachineSelection);
		GoToBomCommand = new AwaitableCommand(GoToBom);
		_messenger.Register<RefreshWorkCardMessage>(this, x =>
		{
			OnPropertyChanged(nameof(SelectedMachineText));
			OnPropertyChanged(nameof(SelectedOperationText));
			OnPropertyChanged(nameof(DueDateText));
		});
		_messenger.Register<LanguageChangedMessage>(this, x =>
		{
			OnPropertyChanged(nameof(SelectedMachineText));
			OnPropertyChanged(nameof(SelectedOperationText));
			OnPropertyChanged(nameof(DueDateText));
		});
		// Only flips the flag; DueDateAccept flips it again after a date is submitted.
		DueToggleButtonCommand = new AwaitableCommand((object c) =>
		{
			DueButtonIsToggled = !DueButtonIsToggled;
			return Task.CompletedTask;
		});
		DueDateAcceptCommand = new AwaitableCommand(DueDateAccept);
	}

	public ICommand LoadedCommand { get; set; }
	public ICommand UnloadedCommand { get; set; }
	public ICommand ClearMachineCommand { get; set; }
	public ICommand ShowCommentsCommand { get; set; }
	public ICommand DueToggleButtonCommand { get; set; }
	public ICommand DueDateAcceptCommand { get; set; }

	public ICommand GoToOperationHistoryCommand { get; set; }
	public ICommand GoToOperationSelectionCommand { get; set; }
	public ICommand GoToMachineSelectionCommand { get; set; }
	public ICommand GetOperationCommand { get; set; }
	public ICommand GoToBomCommand { get; set; }
	public ICommand StartButtonCommand { get; set; }

	/// <summary>
	/// Builds a multi-line label from localized captions. With both a center and a machine set, it
	/// gives a machine line, then a center line. With only a center, it gives the center line. With
	/// no center, it gives the machine line. For example, machine M1 in center C2 reads "Machine:
	/// M1 \nMachine center: C2", with the captions in the current language.
	/// </summary>
	public string SelectedMachineText {
		get {
			if(MachineCenterRepository.SelectedMergedMachines != null) {
				var s = (MachineCenterRepository.SelectedMergedMachines.MachineCenter != null
					        ? MachineCenterRepository.SelectedMergedMachines?.Machine != null
						          ? LanguageManager.CommonManager.Machine + ": " +
						            MachineCenterRepository.SelectedMergedMachines?.Machine?.Name + " \n" +
						            LanguageManager.CommonManager.MachineCenter + ": " +
						            MachineCenterRepository.SelectedMergedMachines.MachineCenter?.Name
						          : LanguageManager.CommonManager.MachineCenter + ": " +
						            MachineCenterRepository.SelectedMergedMachines.MachineCenter?.Name
					        : LanguageManager.CommonManager.Machine + ": " +
					          MachineCenterRepository.SelectedMergedMachines.Machine.Name);
				// A state value not listed in the switch still adds the newline but no status
				// text; StartedOtherUser appends its own complete phrase instead of "Status: ...".
				if(MachineCenterRepository.SelectedMergedMachines.OperationState != null) {
					s += "\n";
					switch(MachineCenterRepository.SelectedMergedMachines.OperationState) {
						case OperationState.Planned:
							s += LanguageManager.CommonManager.Status + ": " + LanguageManager.CommonManager.Planned;
							break;
						case OperationState.Started:
							s += LanguageManager.CommonManager.Status + ": " + LanguageManager.CommonManager.Started;
							break;
						case OperationState.ScheduledForAnotherEmployee:
							s += LanguageManager.CommonManager.Status + ": " + LanguageManager.CommonManager.ScheduledForAnotherEmployee;
							break;
						case OperationState.StartedOtherUser:
							s += LanguageManager.CommonManager.OperationStartedByOtherUserStatus;
							break;
						case OperationState.Stopped:
							s += LanguageManager.CommonManager.Status + ": " + LanguageManager.CommonManager.Stopped;
							break;
					}
				}

				return s;
			}
			return LanguageManager.CommonManager.SelectMachineCenter;
		}
	}

	/// <summary>
	/// The date is written day first with dashes (dd-MM-yyyy); a missing order or due date shows
	/// the Lack caption instead.
	/// </summary>
	public string DueDateText =>
		OrderRepository?.SelectedOrder?.DueDate != null
			? LanguageManager.CommonManager.DueDate + ": " + OrderRepository.SelectedOrder.DueDate.Value.ToString("dd-MM-yyyy")
			: LanguageManager.CommonManager.Lack;

	/// <summary>
	/// The 0.##### format keeps up to five decimals and drops trailing zeros, so 12.5 produced of
	/// 40 planned reads "12.5 / 40".
	/// </summary>
	public string SelectedOperationText =>
		OrderRepository.SelectedOperation != null
			? LanguageManager.CommonManager.Operation + ": " + OrderRepository.SelectedOperation.Operation.OperationName + "\n"
			  + LanguageManager.CommonManager.ProducedQuantity + ": " + $"{OrderRepository.SelectedOperation.QTYProduced:0.#####}" + $" / {OrderRepository.SelectedOperation.QTYPlanned:0.#####}"
			: LanguageManager.CommonManager.SetOperation;

	private bool _dueButtonIsToggled;
	public bool DueButtonIsToggled {
		get => _dueButtonIsToggled;
		set {
			_dueButtonIsToggled = value;
			OnPropertyChanged();
		}
	}

	private DateTime _dueDate;
	public DateTime DueDate {
		get => _dueDate;
		set {
			_dueDate = value;
			OnPropertyChanged();
		}
	}

	private bool _hasComments;

	public bool HasComments {
		get => _hasComments;
		set {
			_hasComments = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Runs each time the view loads. It closes any open on-screen keyboards, then prepares the
	/// screen for the selected order, and finally refreshes the three bound texts.
	/// </summary>
	private Task Loaded() {
		if(KeyboardServices.IsKeyboardOpen) KeyboardServices.CloseKeyboard(null);
		if(NumericKeyboardServices.IsNumericKeyboardOpen) NumericKeyboardServices.Close();
		// Without a selected order there is nothing to show, so an OK dialog reports it and
		// ReturnCommand goes back; the notifications at the end still run.
		if(OrderRepository.SelectedOrder == null) {
			_dialogService.ShowDialog(new DialogParams {
				DialogButtons = DialogButtons.OK,
				YesButtonText = "Ok",
				Text = LanguageManager.CommonManager.OrderStateIncorrect ?? ""
			});
			NavigationService.ReturnCommand.Execute(null);
		} else {
			// A null produced quantity becomes 0, so later reads of QtyProduced on the order get a
			// number.
			OrderRepository.SelectedOrder.QtyProduced = OrderRepository.SelectedOrder.QtyProduced ?? 0;
			_commentsMessage = GetComments(out var hasComments);
			HasComments = hasComments;
			_barCodesService.SetFocus();
			// The due date editor starts at the order's due date, or today when the order has
			// none, and the toggle is reset to false.
			DueDate = OrderRepository.SelectedOrder.DueDate == null ? DateTime.Today : OrderRepository.SelectedOrder.DueDate.Value;
			DueButtonIsToggled = false;
			// Job states are refreshed only for the one selected machine entry, and only when both
			// a machine and an operation are chosen; CheckOperationState passes the whole
			// MergedMachinesCollection instead.
			if(MachineCenterRepository.SelectedMergedMachines != null && OrderRepository.SelectedOperation != null) {
				_jobService.GetJobStatesOnMachinesInOperation(UserRepository.SelectedUser.ID, OrderRepository.SelectedOperation.ID,
					new List<MergedMachines> { MachineCenterRepository.SelectedMergedMachines });
			}
		}

		OnPropertyChanged(nameof(SelectedMachineText));
		OnPropertyChanged(nameof(SelectedOperationText));
		OnPropertyChanged(nameof(DueDateText));
		return Task.CompletedTask;
	}

	private Task Unloaded(object arg) {
		return Task.CompletedTask;
	}

	private Task GoToBom() {
		NavigationService.SetViewCommand.Execute("GetOrderBomView");
		NavigationService.FromWorkCard = true;
		return Task.CompletedTask;
	}

	/// <summary>
	/// Runs the checks in a fixed order and stops at the first failure. First the order status is
	/// checked, and a failure returns to the previous view. Then the OperationReporting permission
	/// is checked. Next, issue documents are required when that production setting is "1". Last,
	/// unfinished predecessor operations are checked. Only then is TryStartOperation called.
	/// </summary>
	public Task StartButtonClicked() {
		// Aligns the selected order with the operation's own order, so the status, BOM and
		// predecessor checks all use the order the operation belongs to.
		OrderRepository.SelectedOrder = OrderRepository.SelectedOperation.Order;
		if(!_orderService.CheckStatus(OrderRepository.SelectedOrder).Item1) {
			NavigationService.ReturnCommand.Execute(null);
			return Task.CompletedTask;
		}

		if(!UserRepository.IsPermitted<bool>(permission => permission.OperationReporting)) {
			_dialogService.ShowMessage(LanguageManager.CommonManager.NoAuthorizationToReportAnOperation ?? "");
			return Task.CompletedTask;
		}


		if(_settingsService.GetProductionSetting(Defs.ParametersCheckIssueExistBeforeOperationStart).Value == "1")
			if(!_bomService.AreIssueDocumentsExists(OrderRepository.SelectedOrder)) {
				_dialogService.ShowMessage(LanguageManager.CommonManager.NoResourcesHaveBeenTaken ?? "");
				return Task.CompletedTask;
			}

		// The result is a flag plus predecessor ids. Ids not among this order's operations are
		// ignored, and finished predecessors are skipped.
		var result = _jobService.HasOperationPrecedesor(OrderRepository.SelectedOperation.ID);
		if(result.Item1)
			foreach(var precedesorOperationId in result.Item2)
				if(OrderRepository.SelectedOrder.OrderOperations.Any(c => c.ID == precedesorOperationId)) {
					if(_jobService.IsOperationFinished(precedesorOperationId)) continue;
					try {
						// When the setting allows it, the user is asked once per unfinished
						// predecessor: No aborts, Yes moves on to the next one. Otherwise the
						// first unfinished predecessor is named in an OK dialog and blocks the
						// start. Exceptions here go to ExceptionHandler and also abort.
						if(_settingsService.GetSettingCanStartNewOperationWhenPrecedesorIsNotFinished()) {
							if(_dialogService.ShowDialog(new DialogParams {
								DialogButtons = DialogButtons.YesNo,
								Text = LanguageManager.CommonManager.PreOperation + ": \n" + OrderRepository.SelectedOrder.OrderOperations
									       .FirstOrDefault(c => c.ID == precedesorOperationId)
									       ?.Operation.OperationName
								       + "\n" + LanguageManager.CommonManager.HasNotBeenCompleted + ".\n" + LanguageManager.CommonManager.DoYouWantToContinue
							}) == DialogResult.No)
								return Task.CompletedTask;
						} else {
							_dialogService.ShowDialog(new DialogParams {
								DialogButtons = DialogButtons.OK,
								YesButtonText = "Ok",
								Text = LanguageManager.CommonManager.ToPerformTheSelectedOperationYouMustFirstPerformIt + ":\n" + OrderRepository.SelectedOrder.OrderOperations
									       .FirstOrDefault(c => c.ID == precedesorOperationId)
									       ?.Operation.OperationName
							});
							return Task.CompletedTask;
						}
					} catch(Exception e) {
						ExceptionHandler.Handle(e);
						return Task.CompletedTask;
					}
				}


		// A null job means nothing started, and the screen stays as it is. A returned job is
		// stored on the user, who is then logged out or sent to the started-operation view,
		// depending on a setting.
		var startedJob = _reportServices.TryStartOperation();
		if(startedJob != null) {
			UserRepository.SelectedUser.StartedJob = startedJob;
			if(_settingsService.GetSettingAutomaticLogoutAfterOperationStart())
				_loginService.Logout();
			else
				NavigationService.SetViewCommand.Command.Execute("StartedOperationView");
		}

		return Task.CompletedTask;
	}
	
	/// <summary>
	/// Re-checks the order status first, returning to the previous view on failure. A parameter
	/// that is not a DateTime becomes null and is still passed to ChangeDueDate. The order's
	/// DueDate changes locally only when ChangeDueDate returns true, while the label refresh and
	/// the toggle flip happen either way.
	/// </summary>
	public Task DueDateAccept(object x) {
		if(!_orderService.CheckStatus(OrderRepository.SelectedOrder).Item1) {
			NavigationService.ReturnCommand.Execute(null);
			return Task.CompletedTask;
		}

		var date = x as DateTime?;
		if(_orderService.ChangeDueDate(date, OrderRepository.SelectedOrder))
			OrderRepository.SelectedOrder.DueDate = date;
		OnPropertyChanged(nameof(DueDateText));
		DueButtonIsToggled = !DueButtonIsToggled;

		return Task.CompletedTask;
	}

	private Task GoToMachineSelection() {
		// The selection view model is found through the application resource "Locator". If it is
		// missing, navigation still happens without setting the selection type.
		if((System.Windows.Application.Current.Resources["Locator"] as ViewModelLocator)?.WorkCardSelection is {} viewModel) viewModel.SelectionType = SelectionType.Machine;
		NavigationService.SetViewCommand.Execute("WorkCardSelectionView");
		return Task.CompletedTask;
	}

	private Task GoToOperationSelection() {
		if((System.Windows.Application.Current.Resources["Locator"] as ViewModelLocator)?.WorkCardSelection is {} viewModel) viewModel.SelectionType = SelectionType.Operation;
		NavigationService.SetViewCommand.Execute("WorkCardSelectionView");
		// Operation selection also sets the navigation title to the set-operation caption; machine
		// selection leaves the title unchanged.
		NavigationService.Title = LanguageManager.CommonManager.SetOperation;
		return Task.CompletedTask;
	}

	/// <summary>
	/// Does nothing when no operation is selected. Otherwise it refreshes job states across every
	/// merged machine and rebuilds the comments, since they include the operation's line comment.
	/// </summary>
	private Task CheckOperationState() {
		var operation = OrderRepository.SelectedOperation;
		if(operation != null) {
			_jobService.GetJobStatesOnMachinesInOperation(UserRepository.SelectedUser.ID, operation.ID, MachineCenterRepository.MergedMachinesCollection);
			_commentsMessage = GetComments(out var hasComments);
			HasComments = hasComments;
		}
		return Task.CompletedTask;
	}

	/// <summary>
	/// The message is rebuilt so it matches the current order and operation. It is shown
	/// left-aligned with an OK button.
	/// </summary>
	private Task ShowComments(object obj) {
		_commentsMessage = GetComments(out var hasComments);

		_dialogService.ShowMessage(new DialogParams { TextAlignment = TextAlignment.Left, Text = _commentsMessage, DialogButtons = DialogButtons.OK });

		return Task.CompletedTask;
	}

	/// <summary>
	/// Only a non-null, non-empty history is stored on the order and leads to the history view.
	/// Otherwise a message with a FadeTime of 2.5 reports that there is no history.
	/// </summary>
	public Task GoToOperationHistory() {
		var operations = _jobService.CheckOrderHistory(OrderRepository.SelectedOrder);
		if(operations != null && operations.Count > 0) {
			OrderRepository.SelectedOrder.OperationHistory = operations;
			NavigationService.SetViewCommand.Execute("OperationHistoryView");
		} else {
			_dialogService.ShowMessage(new DialogParams {
				DialogButtons = DialogButtons.OK,
				FadeOptions = new FadeOptions { FadeTime = 2.5 },
				YesButtonText = "Ok",
				Text = LanguageManager.CommonManager.NoOrderHistory
			});
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// Concatenates up to three parts: the order comment line, the operation code with its line
	/// comment, and one "Caption: Value" line per additional field. For example, order comment
	/// "Rush" plus field Colour=Red gives "Order: Rush \nColour: Red\n". hasComments is true
	/// exactly when the result is non-empty, and with no selected order it is false.
	/// </summary>
	private string GetComments(out bool hasComments) {
		var message = string.Empty;
		if(OrderRepository.SelectedOrder != null) {
			if(!string.IsNullOrEmpty(OrderRepository.SelectedOrder.Comments))
				message = LanguageManager.CommonManager.Order + ": " + OrderRepository.SelectedOrder.Comments + " \n";
			// The line comment is only checked for null, so an empty line comment still adds
			// "CODE: \n" and makes hasComments true.
			if(OrderRepository.SelectedOperation != null && OrderRepository.SelectedOperation.LineComment != null)
				message += OrderRepository.SelectedOperation.Operation.OperationCode + ": " + OrderRepository.SelectedOperation.LineComment + " \n";
			// A null AdditionalFields list is treated as empty.
			foreach(var item in OrderRepository.SelectedOrder.AdditionalFields ?? new List<OrderAdditionalField>())
				message += item.AdditionalField.Caption + ": " + item.Value + "\n";
		}

		if(string.IsNullOrEmpty(message)) {
			hasComments = false;
			return message;
		}

		hasComments = true;
		return message;
	}

	/// <summary>
	/// Returns false when there is no selected operation, no Operation on it, or an operation name
	/// that is empty or whitespace.
	/// </summary>
	private bool CanUserReport(object arg) {
		if(string.IsNullOrWhiteSpace(OrderRepository.SelectedOperation?.Operation?.OperationName)) return false;
		return true;
	}
}
}
