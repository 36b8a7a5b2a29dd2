/*
 * Lists the selected order's income documents so the user can mark items for product-label
 * printing. The serial-number mode comes from product information supplied by the printing
 * service. Loading picks the documents for that mode, fills their corrected quantities and
 * deliveries, drops documents whose corrected quantity is zero or negative, and pages the rest 14
 * per page. In serial-number mode, picking a document replaces the list with its deliveries;
 * otherwise a pick toggles the document's selection. While loaded, the page's print command is
 * installed on the shared DocumentationViewModel, and unloading clears the title and calls
 * SetPrintCommand with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
//Local Usings
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Printing;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Common.PaginationBase;
using Sage.PL.Reports.Common.PaginationBase.Commands;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.WorkerPermissions;

namespace Sage.PL.Reports.App.ViewModel.Selection
{
	public class IncomeDocumentToPrintSelectionViewModel : PageViewModelBase, IViewModel
	{
		#region Fields

		private readonly INavigationService _navigationService;
		private readonly IDialogService _dialogService;
		private readonly DocumentationViewModel _documentationViewModel;
		private readonly IViews _views;
		private readonly IProductLabelPrintingService _productLabelPrintingService;
		/// <summary>
		/// Flipped by every CheckAll call; reset to false on load and when drilling into
		/// deliveries, so the next CheckAll selects rather than clears.
		/// </summary>
		private bool _checkAll;

		#endregion
		#region Properties
		public IBomService BomService { get; }
		public IOrderRepository OrderRepository { get; }
		public ILanguageManager LanguageManager { get; }
		#endregion
		#region Ctor

		public IncomeDocumentToPrintSelectionViewModel(INavigationService navigationService,
			IBomService bomService, IOrderRepository orderRepository,IDialogService dialogService,
			ILanguageManager languageManager, DocumentationViewModel documentationViewModel,
			IViews views,
			IProductLabelPrintingService productLabelPrintingService)
		{
			_navigationService = navigationService;
			_dialogService = dialogService;
			_documentationViewModel = documentationViewModel;
			_views = views;
			_productLabelPrintingService = productLabelPrintingService;
			BomService = bomService;
			OrderRepository = orderRepository;
			LanguageManager = languageManager;
			NextPageCommand = new NextPageCommand(this);
			PreviousPageCommand = new PreviousPageCommand(this);
			PreviousPageEnabled = false;
			CheckAllCommand = new AwaitableCommand(CheckAll);
			LoadedCommand = new AwaitableCommand(Loaded, true);
			SelectItemCommand = new AwaitableCommand(SelectItem);
			UnLoadedCommand = new AwaitableCommand(() =>
			{
				_navigationService.Title = "";
				//Odpinamy zdarzenia	
				_documentationViewModel.SetPrintCommand<bool>(null, (c) => c.ProductLabelPrinting);
				return Task.CompletedTask;
			});

			PrintProductForSelectedItemsCommand = new AwaitableCommand((c) =>
		{
			// Prints whatever ViewList.Source holds at that moment, either the document list or,
			// after a drill-down, one document's deliveries.
			return _productLabelPrintingService.PrintProductsForSelectedItems(ViewList.Source);
		});
        }

		#endregion
		#region Commands
		private Task CheckAll()
		{
			// The flag flips before the mode check, so it still toggles when the mode leaves the
			// documents unchanged.
			_checkAll = !_checkAll;
			if (ViewList.Source is IEnumerable<InventoryDocumentDTO> inventory)
			{
				int value = GetInfoAboutTypeSerialNumbers();
				//Zaznaczanie tylko w dokumentach bez numerów seryjnych lub przy typie Obojętny
				if (value == (int)TypeEnableSerialNumbers.NO_SERIALS || value == (int)TypeEnableSerialNumbers.INDIFFERENT_SERIALS)
				Parallel.ForEach(inventory, (dto => dto.IsSelected = _checkAll));
				return Task.CompletedTask;
			}

			// Any other source type matches neither branch and nothing is selected.
			if (ViewList.Source is ObservableCollection<DeliveryDTO> deliveries)
			{
				foreach (var delivery in deliveries)
					delivery.IsSelected = _checkAll;
			}
			return Task.CompletedTask;
		}
		public AwaitableCommand UnLoadedCommand { get; set; }
		public AwaitableCommand LoadedCommand { get; set; }
		public AwaitableCommand SelectItemCommand { get; set; }

		private async Task Loaded(object arg)
		{
			try
			{
				_checkAll = false;
				_documentationViewModel.PrintCommand = PrintProductForSelectedItemsCommand;
				_documentationViewModel.IsPrinterEnabled = true;
				// Because ?? binds tighter than ?:, the empty-string fallback only applies to
				// ChooseYourDocuments; a null or false EnableSerialNumbers takes that branch.
				_navigationService.Title = OrderRepository.SelectedOrder.ProductView.EnableSerialNumbers == true ?
					LanguageManager.CommonManager.SelectDocument : LanguageManager.CommonManager.ChooseYourDocuments ?? "";

				int TypeEnableSerial = GetInfoAboutTypeSerialNumbers();

				List<InventoryDocumentDTO> data = new List<InventoryDocumentDTO>();
				// Both the no-serial and indifferent modes show the two lists together, no-serial
				// documents first and indifferent ones appended.
				if (TypeEnableSerial == (int)TypeEnableSerialNumbers.NO_SERIALS || TypeEnableSerial == (int)TypeEnableSerialNumbers.INDIFFERENT_SERIALS)
				{
					var dataWithout = BomService.GetIncomeDocumentByTypeSerialNumber(OrderRepository.SelectedOrder, (int)TypeEnableSerialNumbers.NO_SERIALS);

					data = dataWithout.ToList();

					var indifferent = BomService.GetIncomeDocumentByTypeSerialNumber(OrderRepository.SelectedOrder, (int)TypeEnableSerialNumbers.INDIFFERENT_SERIALS);

					data.AddRange(indifferent);
				}


				else
				{
					var dataWith = BomService.GetIncomeDocumentByTypeSerialNumber(OrderRepository.SelectedOrder, (int)TypeEnableSerialNumbers.WITH_SERIALS);

					data = dataWith.ToList();
				}

				var CollectionData = data.ToObservableCollection();

				// Corrected quantities must be filled in before the filter below reads
				// QtyAfterCorrection.
				await BomService.GetQuantityAfterCorrection(CollectionData);

				foreach (var Doc in CollectionData)
				{
					// Each delivery gets a back-reference to its document before the list is
					// attached, so a delivery shown on its own still leads to its document.
					var deliveries = BomService.GetDeliveriesByRwDocumentPosition(Doc.StockDocLineID);
					foreach (var delivery in deliveries)
					{
						delivery.Document = Doc;
					}
					Doc.Deliveries = deliveries;
				}

				// Keeps documents with no correction or a positive remainder: QtyAfterCorrection
				// null or 3 stays, 0 or -1 is dropped.
				CollectionData = CollectionData.Where(c => c.QtyAfterCorrection == null || c.QtyAfterCorrection > 0).ToObservableCollection();

				ViewList.Source = CollectionData.ToObservableCollection();
				CurrentPage = 1;
				ItemPerPage = 14;
				TotalPages = CalculateTotalPages(CollectionData.Count());
				ViewList.Filter += view_Filter;
				PreviousPageEnabled = false;
				//Odpala po załadowaniu i od razu można odpalić komendę
				NextPageCommand.CanExecute(null);
			}
			catch (Exception ex)
			{
				// Any failure shows the full exception text, and the steps after it are skipped,
				// so paging is left partly set.
				MessageBox.Show(ex.ToString());
			}
		}

		public ICommand PrintProductForSelectedItemsCommand { get; set; }
		public ICommand CheckAllCommand { get; }
		private Task SelectItem(object arg)
		{
			if (arg is InventoryDocumentDTO data)
			{
				// Mode is read from the printing service again on each pick rather than cached
				// from Loaded.
				if (GetInfoAboutTypeSerialNumbers() == (int)TypeEnableSerialNumbers.WITH_SERIALS)
				{
					CurrentPage = 1;
					ViewList.Source = data.Deliveries;
					TotalPages = CalculateTotalPages(data.Deliveries.Count());
					// The paging buttons follow the delivery list, which opens on its first page.
					NextPageEnabled = TotalPages > 1;
					PreviousPageEnabled = false;
					_navigationService.Title = LanguageManager.CommonManager.SelectADelivery ?? "";
					_checkAll = false;
				}
				else
					data.IsSelected = !data.IsSelected;
			}

			if (arg is DeliveryDTO item)
			{
				item.IsSelected = !item.IsSelected;
			}
			return Task.CompletedTask;
		}

		#endregion
		#region Metody
		/// <summary>
		/// Maps the (out, in) pair to a mode: (null, null), (false, null) and (null, false) give
		/// NO_SERIALS; (true, false) gives WITH_SERIALS; (false, true) gives INDIFFERENT_SERIALS;
		/// any other pair, e.g. (true, true) or (false, false), falls through to NO_SERIALS.
		/// </summary>
		private int GetInfoAboutTypeSerialNumbers()
		{
			(bool? productSerialCodOut, bool? productSerialCodIn) = _productLabelPrintingService.GetInfoAboutProduct(OrderRepository.SelectedOrder);

			if (productSerialCodIn == null && productSerialCodOut == null ||
				productSerialCodIn == null && productSerialCodOut == false ||
				productSerialCodIn == false && productSerialCodOut == null
				)
			{
				return (int)TypeEnableSerialNumbers.NO_SERIALS;
			}

			if (productSerialCodOut == true && productSerialCodIn == false)
			{
				return (int)TypeEnableSerialNumbers.WITH_SERIALS;
			}
			if (productSerialCodOut == false && productSerialCodIn == true)
			{
				return (int)TypeEnableSerialNumbers.INDIFFERENT_SERIALS;
			}

			return (int)TypeEnableSerialNumbers.NO_SERIALS;
		}

		#endregion
	}
}
