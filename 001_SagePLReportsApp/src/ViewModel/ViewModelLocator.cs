/*
 * Wires the application's services and view models into MVVM Light's process-wide
 * SimpleIoc.Default container and exposes them as properties for XAML data binding. The
 * constructor first points CommonServiceLocator at SimpleIoc.Default. It then registers the
 * messenger, the service interfaces against their implementations, and finally the view models,
 * some under their concrete type and some behind an interface. Each property getter resolves
 * through ServiceLocator.Current, so every getter depends on the constructor having run. The
 * generic and Type-based Register and ResolveType helpers let other code add types to, or fetch
 * them from, the same container.
 */
using CommonServiceLocator;

using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.App.ViewModel.Bom;
using Sage.PL.Reports.App.ViewModel.Grids;
using Sage.PL.Reports.App.ViewModel.Selection;
using Sage.PL.Reports.App.ViewModel.WorkCard;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.DialogBox.Services;
using Sage.PL.Reports.Keyboard.Services;
using Sage.PL.Reports.Keyboard.ViewModels;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;
using Sage.PL.Reports.Services.Interfaces.Api.Navigator;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Inventory;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Machines;
using Sage.PL.Reports.Services.Interfaces.Manager;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Printing;
using Sage.PL.Reports.Services.Interfaces.ProductionDocuments;
using Sage.PL.Reports.Services.Interfaces.ProductsRepository;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using Sage.PL.Reports.Services.Services;
using Sage.PL.Reports.Services.Services.Api.ModuleLoader;
using Sage.PL.Reports.Services.Services.Api.Navigator;
using Sage.PL.Reports.Services.Services.Bom;
using Sage.PL.Reports.Services.Services.Database;
using Sage.PL.Reports.Services.Services.Inventory;
using Sage.PL.Reports.Services.Services.Machines;
using Sage.PL.Reports.Services.Services.Manager;
using Sage.PL.Reports.Services.Services.Navigation;
using Sage.PL.Reports.Services.Services.Orders;
using Sage.PL.Reports.Services.Services.Printing;
using Sage.PL.Reports.Services.Services.ProductionDocuments;
using Sage.PL.Reports.Services.Services.Products;
using Sage.PL.Reports.Services.Services.Settings;
using Sage.PL.Reports.Services.Services.User;

using System;
using System.Linq;

using Keyboard = Sage.PL.Reports.Keyboard.ViewModels.KeyboardViewModel;

namespace Sage.PL.Reports.App.ViewModel
{
    /// <summary>
    /// Usually created once as an application resource. Because every registration targets the
    /// static SimpleIoc.Default, all instances of this class share one container.
    /// </summary>
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // Must come before any resolution. ServiceLocator.Current calls this provider, so
            // without it none of the properties or ResolveType methods can reach the container.
            ServiceLocator.SetLocatorProvider( () => SimpleIoc.Default );

            // These registrations only map types; SimpleIoc builds an instance the first time it
            // is requested and fills its constructor parameters from the container. The order of
            // registration therefore does not have to follow dependency order, but every
            // dependency must be registered before its dependent is first resolved.
            Register<IMessenger, Messenger>();

            Register<ILoginService, LoginService>();
            Register<IDatabaseRepository, DatabaseRepository>();
            Register<IUserRepository, UserRepository>();
            Register<IKeyboardServices, KeyboardServices>();
            Register<Keyboard.Interfaces.IKeyPressedServices, KeyPressedServices>();
            Register<INumericKeyboardServices, NumerKeyboardSerivces>();
            Register<IComboBoxServices, ComboBoxServices>();
            Register<IOrderRepository, OrderRepository>();
            Register<IBarCodesService, BarCodesService>();
            Register<ICleanerService, CleanerService>();
            Register<IReportServices, ReportServices>();
            Register<INavigationService, NavigationService>();
            Register<IOrderService, OrderService>();
            Register<ISettingsService, SettingsService>();
            Register<IBomRepository, BomRepository>();
            Register<IDocumentService, DocumentService>();
            Register<IDialogService, DialogService>();
            Register<IJobService, JobService>();
            Register<IMachineCenterRepository, MachineCenterRepository>();
            Register<IProductsRepository, ProductsRepository>();
            Register<IInventoryService, InventoryService>();
            Register<ILanguageManager, LanguageManager>();
            Register<IUserPermissionService, UserPermissionService>();
            Register<IProductLabelPrintingService, ProductLabelPrintingService>();
            Register<IWorkerNotesService, WorkerNotesService>();
            Register<IManagerService, ManagerService>();
            Register<IModuleLoader, ModuleLoader>();
            Register<IPmfViewRegistry, PmfViewRegistry>();
            Register<IServiceLoader, ServiceLoader>();
            Register<IProductionDocumentsService, ProductionDocumentsService>();
            Register<IBomService, BomService>();

            // View models registered with a single type argument are resolved by their concrete
            // class. Code that asks for them through an interface would not find them.
            Register<MainViewModel>();
            Register<DocumentationViewModel>();
            // Registered behind an interface. The Bom property below resolves this interface, not
            // a concrete class.
            Register<IInventoryIssueViewModel, InventoryIssueViewModel>();
            Register<SummaryViewModel>();
            Register<LoginViewModel>();
            Register<InventoryIncomeViewModel>();
            Register<InventoryTrashViewModel>();
            Register<InventoryIncomeCorrectionViewModel>();
            Register<IShellViewModel, ShellViewModel>();
            Register<KeyboardViewModel>();
            Register<GetOrderViewModel>();
            Register<GetOrderBomViewModel>();
            Register<NumericKeyboardViewModel>();
            Register<GetOrderDocumentationViewModel>();
            Register<WorkCardViewModel>();
            Register<BomTableViewModel>();
            Register<UserOperationsViewModel>();
            Register<StartedOperationViewModel>();
            Register<OperationHistoryViewModel>();
            Register<AddProductViewModel>();
            Register<WorkCardSelectionViewModel>();
            Register<IncomeDocumentToCorrectSelectionViewModel>();
            Register<IncomeDocumentToPrintSelectionViewModel>();
            Register<IssueCorrectionViewModel>();
            // Qualified as Utils.Views so the implementation is named explicitly next to its
            // IViews interface.
            Register<IViews, Utils.Views>();
            Register<ISelectionViewModel, SelectionViewModel>();
        }

        /// <summary>
        /// Each getter asks the container on every read. Without a key, SimpleIoc hands back the
        /// same cached instance, so two bindings to Main share one view model.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
        public ILanguageManager LanguageManager => ServiceLocator.Current.GetInstance<ILanguageManager>();
        public IMessenger Messenger => ServiceLocator.Current.GetInstance<IMessenger>();
        public WorkCardSelectionViewModel WorkCardSelection => ServiceLocator.Current.GetInstance<WorkCardSelectionViewModel>();
        public IDialogService DialogService => ServiceLocator.Current.GetInstance<IDialogService>();
        public GetOrderViewModel GetOrder => ServiceLocator.Current.GetInstance<GetOrderViewModel>();
        public GetOrderBomViewModel GetOrderBom => ServiceLocator.Current.GetInstance<GetOrderBomViewModel>();
        public StartedOperationViewModel StartedOperation => ServiceLocator.Current.GetInstance<StartedOperationViewModel>();
        public LoginViewModel Login => ServiceLocator.Current.GetInstance<LoginViewModel>();
        public IShellViewModel Shell => ServiceLocator.Current.GetInstance<IShellViewModel>();
        public KeyboardViewModel Keyboard => ServiceLocator.Current.GetInstance<KeyboardViewModel>();
        public NumericKeyboardViewModel NumericKeyboard => ServiceLocator.Current.GetInstance<NumericKeyboardViewModel>();
        public WorkCardViewModel WorkCard => ServiceLocator.Current.GetInstance<WorkCardViewModel>();
        public IKeyboardServices KeyboardServices => ServiceLocator.Current.GetInstance<IKeyboardServices>();
        public INumericKeyboardServices NumericKeyboardServices => ServiceLocator.Current.GetInstance<INumericKeyboardServices>();
        public UserOperationsViewModel UserOperations => ServiceLocator.Current.GetInstance<UserOperationsViewModel>();
        public SummaryViewModel Summary => ServiceLocator.Current.GetInstance<SummaryViewModel>();
        /// <summary>
        /// Named Bom but resolves IInventoryIssueViewModel, which maps to InventoryIssueViewModel
        /// in the constructor.
        /// </summary>
        public IInventoryIssueViewModel Bom => ServiceLocator.Current.GetInstance<IInventoryIssueViewModel>();
        public BomTableViewModel BomTable => ServiceLocator.Current.GetInstance<BomTableViewModel>();
        public DocumentationViewModel Documentation => ServiceLocator.Current.GetInstance<DocumentationViewModel>();
        public GetOrderDocumentationViewModel GetOrderDocumentation => ServiceLocator.Current.GetInstance<GetOrderDocumentationViewModel>();
        public OperationHistoryViewModel OperationHistory => ServiceLocator.Current.GetInstance<OperationHistoryViewModel>();
        public AddProductViewModel AddProduct => ServiceLocator.Current.GetInstance<AddProductViewModel>();
        /// <summary>
        /// Resolves through ISelectionViewModel, matching the interface registration in the
        /// constructor.
        /// </summary>
        public ISelectionViewModel Selection => ServiceLocator.Current.GetInstance<ISelectionViewModel>();
        public InventoryIncomeViewModel InventoryIncome => ServiceLocator.Current.GetInstance<InventoryIncomeViewModel>();
        public InventoryIncomeCorrectionViewModel InventoryIncomeCorrection => ServiceLocator.Current.GetInstance<InventoryIncomeCorrectionViewModel>();
        public IncomeDocumentToCorrectSelectionViewModel IncomeDocumentToCorrectSelection => ServiceLocator.Current.GetInstance<IncomeDocumentToCorrectSelectionViewModel>();
        public IssueCorrectionViewModel IssueCorrection => ServiceLocator.Current.GetInstance<IssueCorrectionViewModel>();
        public IncomeDocumentToPrintSelectionViewModel IncomeDocumentToPrintSelection => ServiceLocator.Current.GetInstance<IncomeDocumentToPrintSelectionViewModel>();
        public InventoryTrashViewModel InventoryTrash => ServiceLocator.Current.GetInstance<InventoryTrashViewModel>();

        public static void Cleanup()
        {
        }

        /// <summary>
        /// Generic lookup for callers that know the type at compile time. It goes through the same
        /// provider as the properties, so it sees every registration made in the constructor or
        /// through the Register helpers.
        /// </summary>
        public T ResolveType<T>() where T : class
        {
            return ServiceLocator.Current.GetInstance<T>();
        }

        /// <summary>
        /// Runtime-typed counterpart of ResolveType&lt;T&gt;, for callers that only hold a Type
        /// object. The result is returned as object and must be cast by the caller.
        /// </summary>
        public object ResolveType( Type instanceType )
        {
            return ServiceLocator.Current.GetInstance( instanceType );
        }

        /// <summary>
        /// Registers the class under its own type, with no interface mapping, so it can only be
        /// resolved by that exact class.
        /// </summary>
        public void Register<VM>() where VM : class
        {
            SimpleIoc.Default.Register<VM>();
        }

        /// <summary>
        /// Uses reflection to reach SimpleIoc's parameterless generic Register&lt;TClass&gt;() for
        /// a type known only at runtime. The filter keeps the overload with zero parameters and one
        /// generic argument, which rules out the overloads taking a factory or a flag. For example,
        /// Register(typeof(LoginViewModel)) ends up the same as Register&lt;LoginViewModel&gt;().
        /// First throws if no overload matches. MakeGenericMethod throws if instanceType breaks
        /// that method's class constraint, for example when given a value type.
        /// </summary>
        public void Register( Type instanceType )
        {
            SimpleIoc.Default.GetType().GetMethods().First( method => method.Name == "Register" && method.GetParameters().Length == 0 && method.GetGenericArguments().Length == 1 )
                .MakeGenericMethod( instanceType )
                .Invoke( SimpleIoc.Default, null );
        }

        /// <summary>
        /// The constraint makes the compiler check that TService implements TInterface. A
        /// mismatched pair fails at build time rather than at resolution.
        /// </summary>
        public void Register<TInterface, TService>() where TInterface : class where TService : class, TInterface
        {
            SimpleIoc.Default.Register<TInterface, TService>();
        }
    }
}
