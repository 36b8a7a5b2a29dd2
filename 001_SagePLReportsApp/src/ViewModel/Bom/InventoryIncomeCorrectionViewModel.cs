/*
 * Drives a screen for creating an inventory correction document (kind PIIntMaterialCorr) against a
 * previously chosen document, for the order currently held in the order repository. The quantity
 * can be typed either in the order's selected unit or in the base unit, and the two string
 * properties keep each other in step through the unit converter. The document to correct comes
 * back through the messenger from a separate selection view, and a private flag decides whether
 * unloading this view forgets it. Creating the document checks the inputs and asks for
 * confirmation, runs the BOM service off the UI thread with shell navigation locked, then
 * refreshes the order and resets the screen.
 */
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces.Orders;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Interface;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Model.Utils.Enum;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using System.Text.RegularExpressions;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;
using Sage.PL.Reports.DialogBox.Enum;
using System.Collections.Generic;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
    /// <summary>
    /// State lives in private fields and is published through OnPropertyChanged with string
    /// literals, so renaming a property also means editing those names.
    /// </summary>
    public class InventoryIncomeCorrectionViewModel : NotifyPropertyChanged, IInventoryIncomeViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IOrderService _orderService;
        private readonly IDialogService _dialogService;
        private readonly IServiceLoader _serviceLoader;

        #region Properties

        /// <summary>
        /// Odpowiedzialny za panel do wprowadzania klawiatury
        /// </summary>
        public INumericKeyboardServices NumericKeyboardServices { get; }

        /// <summary>
        /// Odpowiedzialny za dostarczanie metod do pobrania informacji o zleceniach
        /// </summary>
        public IOrderRepository OrderRepository { get; }

        /// <summary>
        /// Tłumacznie elementów
        /// </summary>
        public ILanguageManager LanguageManager { get; }

        /// <summary>
        /// Serwisy związane wydaniami materiałowymi
        /// </summary>
        public IBomService BomService { get; }

        #endregion

        #region BindingProperty

        /// <summary>
        /// Wybrany indeks dokumentu
        /// </summary>
        private InventoryDocumentDTO _selectedDocument;

        /// <summary>
        /// Wybrany indeks dokumentu
        /// </summary>
        public InventoryDocumentDTO SelectedDocument
        {
            get { return _selectedDocument; }
            set
            {
                _selectedDocument = value;
                OnPropertyChanged("SelectedDocument");
            }
        }

        /// <summary>
        /// Widoczność paska postępu
        /// </summary>
        private Visibility _progressBarVisibility;

        /// <summary>
        /// Widoczność paska postępu
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get { return _progressBarVisibility; }
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged("ProgressBarVisibility");
            }
        }

        /// <summary>
        /// Tekst paska postępu
        /// </summary>
        private string _progressBarText;

        /// <summary>
        /// Tekst paska postępu
        /// </summary>
        public string ProgressBarText
        {
            get { return _progressBarText; }
            set
            {
                _progressBarText = value;
                OnPropertyChanged("ProgressBarText");
            }
        }

        /// <summary>
        /// Zwraca jednostke zlecenia
        /// </summary>
        public string IncomeQuantitySelectedUoM
        {
            get
            {
                // The null-conditional chain passes null when the repository, selected order or
                // receipt is missing, and UoMFunction decides what unit name that yields.
                return UoMFunction.GetSelectedUoM(OrderRepository?.SelectedOrder?.Receipt?.UoMSelected, OrderRepository);
            }
        }
       
        /// <summary>
        /// Zwraca przelicznik jednostek
        /// </summary>
        public decimal IncomeQuantitySelectedConverter
        {
            get
            {
                // A selected-unit quantity is multiplied by this factor to get the base quantity,
                // and a base quantity is divided by it to get the selected-unit quantity.
                return UoMFunction.GetSelectedUoMConverter(OrderRepository?.SelectedOrder?.Receipt?.UoMSelected, OrderRepository);
            }
        }
        
        /// <summary>
        /// Zwraca jednostke podstawową
        /// </summary>
        public string IncomeQuantityUoM
        {
            get
            {
                return OrderRepository.SelectedOrder.ItemUoM;
            }
        }

        /// <summary>
        /// Ilość do wydania wybraną jednostką
        /// </summary>
        private string _incomeQuantitySelectedString;

        /// <summary>
        /// Ilość do wydania wybraną jednostką
        /// </summary>
        public string IncomeQuantitySelected
        {
            get
            {
                return _incomeQuantitySelectedString;
            }
            set
            {
                // Whitespace is stripped and dots become commas, so "1 234.5" turns into "1234,5";
                // decimal.TryParse then uses the current culture, and a null value would throw in
                // Regex.Replace.
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace('.', ',');
                _incomeQuantitySelectedString = value;

                if (decimal.TryParse(_incomeQuantitySelectedString, out decimal decValue))
                {
                    // For example, "2,5" with a converter of 12 gives base quantity 30; the result
                    // is rounded to 4 places and "G29" drops trailing zeros. The backing fields
                    // are written directly rather than through the IncomeQuantity setter, so the
                    // two setters never call each other.
                    _incomeQuantityString = Math.Round(decValue * IncomeQuantitySelectedConverter, 4).ToString("G29").Replace('.', ',');
                    _incomeQuantity = Math.Round(decValue * IncomeQuantitySelectedConverter, 4);

                }
                else
                {
                    // Empty or unparseable input clears the base quantity to "" and 0, and
                    // MakeIncomeInventoryDocument then refuses to run because it checks that
                    // string.
                    _incomeQuantityString = "";
                    _incomeQuantity = 0;
                }

                OnPropertyChanged("IncomeQuantitySelected");
                OnPropertyChanged("IncomeQuantity");
            }
        }

        /// <summary>
        /// Ilość do wydania podstawową jednostką
        /// </summary>
        private decimal _incomeQuantity;

        /// <summary>
        /// Ilość do wydania podstawową jednostką
        /// </summary>
        private string _incomeQuantityString;

        /// <summary>
        /// Ilość do wydania podstawową jednostką
        /// </summary>
        public string IncomeQuantity
        {
            get
            {
                return _incomeQuantityString;
            }
            set
            {
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace('.', ',');
                _incomeQuantityString = value;

                if (decimal.TryParse(_incomeQuantityString, out decimal decValue))
                {
                    _incomeQuantity = decValue;
                    // This is the inverse of the selected-unit setter: base "30" with a converter
                    // of 12 gives "2,5"; the converter must be non-zero here or the decimal
                    // division throws.
                    _incomeQuantitySelectedString = Math.Round(decValue / IncomeQuantitySelectedConverter, 4).ToString("G29").Replace('.', ',');
                }
                else
                {
                    // A failed parse blanks the selected-unit text too, so both fields always
                    // agree on whether a valid quantity exists.
                    _incomeQuantity = 0;
                    _incomeQuantitySelectedString = "";
                }

                OnPropertyChanged("IncomeQuantity");
                OnPropertyChanged("IncomeQuantitySelected");
            }
        }
        
        /// <summary>
        /// Zwraca informacje o ostatnim dokumencie
        /// </summary>
        public List<object> LastDocumentInfo { get; set; }

        /// <summary>
        /// Specyfikuje to, czy nastąpiła zmiana widoku na wybór dokumentu do korekty
        /// </summary>
        private bool _goToDocumentCorrection = false;

        #endregion

        public InventoryIncomeCorrectionViewModel(IOrderRepository orderRepository, ILanguageManager languageManager, INumericKeyboardServices numericKeyboardServices, IBomService bomService, INavigationService navigationService, IOrderService orderService, IMessenger messenger, IDialogService dialogService, IServiceLoader serviceLoader)
        {
            #region Service Fill

            OrderRepository = orderRepository;
            LanguageManager = languageManager;
            NumericKeyboardServices = numericKeyboardServices;
            BomService = bomService;

            #endregion

            _navigationService = navigationService;
            _orderService = orderService;
            _dialogService = dialogService;
            _serviceLoader = serviceLoader;

            MakeInventoryDocCommand = new AwaitableCommand(MakeIncomeInventoryDocument, false);
            SelectionViewCommand = new AwaitableCommand(SelectDocumentToCorrection, false);
            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);

            // Any InventoryDocumentDTO sent through the messenger while this instance is
            // registered replaces SelectedDocument; this is how the choice made on the selection
            // view reaches this screen.
            messenger.Register<InventoryDocumentDTO>(this, SelectedDocumentReceived);

            // The hooks start empty and are invoked with ?., so a host may assign them at any time
            // after construction.
            AfterCreateDocument = null;
            BeforeLoaded = null;
            AfterLoaded = null;
        }

        #region Command

        /// <summary>
        /// Komenda uruchamiana po otwarciu okna
        /// </summary>
        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// Komenda uruchamiana po zamknięciu okna
        /// </summary>
        public ICommand UnloadedCommand { get; set; }

        /// <summary>
        /// Komenda do zapisu dokumentu
        /// </summary>
        public ICommand MakeInventoryDocCommand { get; set; }

        /// <summary>
        /// Komenda do wyboru dokumentu do korekty
        /// </summary>
        public ICommand SelectionViewCommand { get; set; }

        #endregion

        #region Event
        
        /// <summary>
        /// Wywoływane po utworzeniu dokumentu 
        /// </summary>
        public IncomeViewDelegate AfterCreateDocument { get; set; }

        /// <summary>
        /// Wywoływane przed załadowaniem
        /// </summary>
        public IncomeViewDelegate BeforeLoaded { get; set; }

        /// <summary>
        /// Wywoływane po załadowaniu
        /// </summary>
        public IncomeViewDelegate AfterLoaded { get; set; }

        #endregion

        #region CommandMethod

        /// <summary>
        /// Metoda, która ustawia wybrany dokument otrzymany w komunikacie
        /// </summary>
        /// <param name="document">Obiekt z InventoryDocumentDTO</param>
        void SelectedDocumentReceived(InventoryDocumentDTO document)
        {
            // Going through the property raises the change notification, so the bound view shows
            // the received document.
            SelectedDocument = document;
        }

        /// <summary>
        /// Metoda, którą wykonujemy po załadowaniu okna
        /// </summary>
        private Task Loaded(object obj)
        {
            // BeforeLoaded sees the old inputs and AfterLoaded sees the cleared ones; clearing
            // either quantity property also blanks the other through the setters.
            BeforeLoaded?.Invoke(this);
            ProgressBarVisibility = Visibility.Collapsed;
            IncomeQuantity = string.Empty;
            IncomeQuantitySelected = string.Empty;
            AfterLoaded?.Invoke(this);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Metoda, którą wykonujemy po zamknięciu okna
        /// </summary>
        private Task Unloaded(object obj)
        {
            // Leaving for the selection view keeps the chosen document so it survives the trip,
            // while any other unload forgets it. The flag is reset so that the next unload clears
            // it again unless SelectDocumentToCorrection sets it first.
            if (!_goToDocumentCorrection) SelectedDocument = null;
            _goToDocumentCorrection = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Tworzy dokument korekty przyjęcia dla wybranego dokumentu i wprowadzonej ilości.
        /// </summary>
        private async Task MakeIncomeInventoryDocument(object arg)
        {
            // The list is reset on every call, so an attempt that stops at validation,
            // confirmation or a failed result never leaves the previous document's info behind.
            LastDocumentInfo = new List<object>();

            if (SelectedDocument == null)
            {
                _dialogService.ShowMessage(new DialogParams
                {
                    DialogButtons = DialogButtons.OK,
                    FadeOptions = new FadeOptions { FadeTime = 2 },
                    YesButtonText = "Ok",
                    Text = LanguageManager.CommonManager.TheDocumentToBeCorrectedHasNotBeenSelected ?? ""
                });

                return;
            }

            // Validation reads the base-unit string, which is empty whenever the last value typed
            // into either field failed to parse; the text "0" passes this check.
            if (string.IsNullOrEmpty(_incomeQuantityString))
            {
                _dialogService.ShowMessage(new DialogParams
                {
                    DialogButtons = DialogButtons.OK,
                    YesButtonText = "Ok",
                    Text = LanguageManager.CommonManager.EnterTheQuantity ?? ""
                });

                return;
            }

            var dialogResult = _dialogService.ShowDialog(new DialogParams
            {
                DialogButtons = DialogButtons.YesNo,
                Text = LanguageManager.CommonManager.WantToCreateDocument
            });

            // Only Yes goes on to create the document; No (or closing the dialog) stops.
            if (dialogResult != DialogResult.Yes)
                return;

            ProgressBarText = LanguageManager.CommonManager.TheDocumentIsBeingIssued ?? "";
            ProgressBarVisibility = Visibility.Visible;

            // The shell is resolved at call time, and its navigation and logout are switched off
            // so the user cannot leave while the document is being written.
            var shellViewModel = _serviceLoader.ResolveType<IShellViewModel>();
            shellViewModel.NaviagtionButtonsEnabled = false;
            shellViewModel.IsLogoutEnabled = false;

            // The service call runs on a thread-pool thread to keep the UI responsive. Its result
            // is cast to a pair of feedback message and document info list.
            var result = await Task.Run(() => (Tuple<FeedbackMessage, List<object>>)BomService.MakeInventoryDocument(new MakeInventoryDocumentParam(StockDocKind.PIIntMaterialCorr, _incomeQuantity, SelectedDocument)));

            shellViewModel.NaviagtionButtonsEnabled = true;
            shellViewModel.IsLogoutEnabled = true;

            ProgressBarVisibility = Visibility.Collapsed;

            // The feedback message is shown whether the service succeeded or not.
            _dialogService.ShowMessage(result.Item1.MessageToUser);

            if (result.Item1.IsSuccess)
            {
                // Only a successful result replaces LastDocumentInfo and is passed on to
                // AfterCreateDocument.
                LastDocumentInfo = result.Item2;
                AfterCreateDocument?.Invoke(LastDocumentInfo);

                // Usunięcie wybranego dokumentu do korekty
                SelectedDocument = null;
            }

            // The produced quantity of the current order is re-read after every attempt that
            // reached the service, successful or not.
            _orderService.GetQtyProduced(OrderRepository.SelectedOrder);

            // Unloaded runs with the flag false and clears SelectedDocument even after a failure,
            // then Loaded blanks both quantities, so the screen starts fresh.
            await Unloaded(null);
            await Loaded(null);
        }

        /// <summary>
        /// Metoda, która wybiera dokument do korekty
        /// </summary>
        private Task SelectDocumentToCorrection()
        {
            // Setting the selected quantity to "0" makes the base quantity "0" as well. Setting
            // the flag before navigating stops the resulting Unloaded from discarding the current
            // document.
            IncomeQuantitySelected = "0";
            IncomeQuantity = "0";
            _goToDocumentCorrection = true;

            // The target view is picked by its string name, which must match the name the
            // navigation service knows.
            _navigationService.SetViewCommand.Execute("IncomeDocumentToCorrectSelectionView");

            return Task.CompletedTask;
        }

        #endregion
    }
}
