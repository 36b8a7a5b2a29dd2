/*
 * Loads the income documents to correct for the order held in `OrderRepository.SelectedOrder`,
 * waits for their quantities after correction, and shows them in a paged, filterable view.
 * Choosing a document sends it through the messenger and then runs the navigation return command.
 * Loading relies on the order already being selected in the shared repository.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.App.View.Orders.Picking.Selection.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.PaginationBase;
using Sage.PL.Reports.Common.PaginationBase.Commands;
using Sage.PL.Reports.Model;

namespace Sage.PL.Reports.App.ViewModel.Selection
{
	public class IncomeDocumentToCorrectSelectionViewModel : PageViewModelBase, IViewModel
	{
		private readonly INavigationService _navigationService;
		private readonly IMessenger _messenger;
		
		private InventoryDocumentDTO _selectedDocument;

		public IBomService BomService { get; }
		public IOrderRepository OrderRepository { get; }

		public IncomeDocumentToCorrectSelectionViewModel(INavigationService navigationService,
			IBomService bomService,
			IOrderRepository orderRepository,
			IMessenger messenger
		)
		{
			_navigationService = navigationService;
			_messenger = messenger;

			BomService = bomService;
			OrderRepository = orderRepository;

			NextPageCommand = new NextPageCommand(this);
			PreviousPageCommand = new PreviousPageCommand(this);
			PreviousPageEnabled = false;

			LoadedCommand = new AwaitableCommand(Loaded);
			SelectItemCommand = new AwaitableCommand(SelectItem);

		}

		public AwaitableCommand LoadedCommand { get; set; }
		public AwaitableCommand SelectItemCommand { get; set; }
		public InventoryDocumentDTO SelectedDocument
		{
			get => _selectedDocument;
			set
			{
				_selectedDocument = value;
				OnPropertyChanged(nameof(SelectedDocument));
			}
		}

		private async Task Loaded(object arg)
		{
			try
			{
				// The same sequence is passed to the quantity step, turned into the list source
				// and counted, so all three see the documents for one order.
				var dtoList = BomService.GetIncomeDocumentToCorrection(OrderRepository.SelectedOrder);
				await BomService.GetQuantityAfterCorrection(dtoList);
				ViewList.Source = dtoList.ToList();
				// Each load resets paging to the first page of 15-item pages before the page count
				// is worked out.
				CurrentPage = 1;
				ItemPerPage = 15;
				TotalPages = this.CalculateTotalPages(dtoList.Count());
				// The filter comes from the base class and is attached to the view built for this
				// load.
				ViewList.Filter += view_Filter;
				PreviousPageEnabled = false;

				NextPageCommand.CanExecute(null);
				

			}
			catch (Exception ex)
			{
				// Any failure during loading is shown as a message box with the full exception
				// text, and the page keeps whatever state it had reached.
				MessageBox.Show(ex.ToString());
			}
		}

		private Task SelectItem(object arg)
		{
			// Arguments of any other type are ignored, and the command still completes.
			if (arg is InventoryDocumentDTO dto)
			{
				// The document is sent before navigating back, so a receiver gets it as this page
				// is left.
				_messenger.Send(dto);
				_navigationService.ReturnCommand.Execute(null);
			}

			return Task.CompletedTask;
		}
	}
}
