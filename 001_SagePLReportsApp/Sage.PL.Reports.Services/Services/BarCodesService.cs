using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Model.Messages;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Navigation;

namespace Sage.PL.Reports.Services.Services
{
    /// <summary>
    /// Keeps the scan field and hands an order number to the order screen's
    /// SelectOrderByDocNumberCommand. That view model lives in the application, which this library
    /// cannot reference, so it is resolved through the locator by its type name.
    /// </summary>
    public class BarCodesService : NotifyPropertyChanged, IBarCodesService
    {
        private const string OrderViewModelTypeName = "Sage.PL.Reports.App.ViewModel.GetOrderViewModel, Sage.PL.Reports.App";

        private readonly IMessenger _messenger;
        private readonly INavigationService _navigationService;
        private readonly IViews _views;
        private string _scannedText;

        public BarCodesService(IMessenger messenger, INavigationService navigationService, IViews views)
        {
            _messenger = messenger;
            _navigationService = navigationService;
            _views = views;

            _messenger.Register<SetFocusMessage>(this, message => SetFocus());
        }

        public string ScannedText
        {
            get => _scannedText;
            set
            {
                _scannedText = value;
                OnPropertyChanged();
            }
        }

        public UIElement FocusableElement { get; set; }

        public void SetFocus()
        {
            var element = FocusableElement;
            element?.Dispatcher.Invoke(() => element.Focus());
        }

        public async Task CodeScanned(string code)
        {
            ScannedText = string.Empty;
            code = code?.Trim();

            // Without a logged-in worker there is no work card to show.
            if (string.IsNullOrEmpty(code) || _navigationService.SelectedView == _views.Login)
            {
                return;
            }

            var orderViewModel = ServiceLocator.Current.GetInstance(Type.GetType(OrderViewModelTypeName, true));
            var command = (ICommand)orderViewModel.GetType().GetProperty("SelectOrderByDocNumberCommand").GetValue(orderViewModel);
            if (command is AwaitableCommand awaitableCommand)
            {
                await awaitableCommand.ExecuteAsync(code);
            }
            else
            {
                command.Execute(code);
            }

            _messenger.Send(new RefreshWorkCardMessage());
        }
    }
}
