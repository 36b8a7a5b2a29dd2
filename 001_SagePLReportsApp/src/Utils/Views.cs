/*
 * Looks up navigation and keyboard templates by key in the application-wide resource dictionary
 * and exposes them as named properties. The named properties are read once, in the constructor, so
 * Application.Current and its resources must already be loaded when a Views instance is created.
 * GetByKey instead looks up the resource on each call.
 */
using System.Windows;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.Navigation;
using Sage.PL.Reports.Services.Interfaces.Navigation;

namespace Sage.PL.Reports.App.Utils
{
    public class Views : NotifyPropertyChanged, IViews
    {
        /// <summary>
        /// Each lookup uses "as", so a missing key or a resource of another type gives null instead
        /// of an exception. Most keys are the property name plus "View". SelectionView is the one
        /// exception and is used as the key unchanged.
        /// </summary>
        public Views()
        {
            Login = Application.Current.Resources["LoginView"] as NavigationDataTemplate;
            AddProduct = Application.Current.Resources["AddProductView"] as NavigationDataTemplate;
            Main = Application.Current.Resources["MainView"] as NavigationDataTemplate;
            WorkCard = Application.Current.Resources["WorkCardView"] as NavigationDataTemplate;
            GetOrder = Application.Current.Resources["GetOrderView"] as NavigationDataTemplate;
            // The two keyboard entries are cast to plain DataTemplate, not NavigationDataTemplate.
            KeyBoard = Application.Current.Resources["KeyBoardView"] as DataTemplate;
            NumericKeyBoard = Application.Current.Resources["NumericKeyboardView"] as DataTemplate;
            StartedOperation = Application.Current.Resources["StartedOperationView"] as NavigationDataTemplate;
            GridUserOperations = Application.Current.Resources["GridUserOperationsView"] as NavigationDataTemplate;
            CardsUserOperations = Application.Current.Resources["CardsUserOperationsView"] as NavigationDataTemplate;
            Summary = Application.Current.Resources["SummaryView"] as NavigationDataTemplate;
            InventoryIssue = Application.Current.Resources["InventoryIssueView"] as NavigationDataTemplate;
            InventoryIncome = Application.Current.Resources["InventoryIncomeView"] as NavigationDataTemplate;
            InventoryIncomeCorrection = Application.Current.Resources["InventoryIncomeCorrectionView"] as NavigationDataTemplate;
            IncomeDocumentToCorrectSelection = Application.Current.Resources["IncomeDocumentToCorrectSelectionView"] as NavigationDataTemplate;
            IncomeDocumentToPrintSelection = Application.Current.Resources["IncomeDocumentToPrintSelectionView"] as NavigationDataTemplate;
            GetOrderBom = Application.Current.Resources["GetOrderBomView"] as NavigationDataTemplate;
            Documentation = Application.Current.Resources["DocumentationView"] as NavigationDataTemplate;
            GetOrderDocumentation = Application.Current.Resources["GetOrderDocumentationView"] as NavigationDataTemplate;
            OperationHistory = Application.Current.Resources["OperationHistoryView"] as NavigationDataTemplate;
            BomTable = Application.Current.Resources["BomTableView"] as NavigationDataTemplate;
            WorkCardSelection = Application.Current.Resources["WorkCardSelectionView"] as NavigationDataTemplate;
            IssueCorrection = Application.Current.Resources["IssueCorrectionView"] as NavigationDataTemplate;
            SelectionView = Application.Current.Resources["SelectionView"] as NavigationDataTemplate;
            InventoryTrash = Application.Current.Resources["InventoryTrashView"] as NavigationDataTemplate;
        }

        /// <summary>
        /// Reads the dictionary at call time, so it sees resources added after construction. Like
        /// the constructor, it returns null for a missing key or a resource that is not a
        /// NavigationDataTemplate.
        /// </summary>
        public NavigationDataTemplate GetByKey(string key)
        {
            return Application.Current.Resources[key] as NavigationDataTemplate;
        }

        /// <summary>
        /// CardsUserOperations, GridUserOperations and NumericKeyBoard have setters and can be
        /// replaced after construction, but no change notification is raised when they are. The
        /// remaining properties are fixed once the constructor has run.
        /// </summary>
        public NavigationDataTemplate CardsUserOperations { get; set; }

        public NavigationDataTemplate GridUserOperations { get; set; }

        public NavigationDataTemplate StartedOperation { get; }
        public DataTemplate NumericKeyBoard { get; set; }
        public DataTemplate KeyBoard { get; }
        public NavigationDataTemplate Login { get; }
        public NavigationDataTemplate Main { get; }
        public NavigationDataTemplate GetOrder { get; }
        public NavigationDataTemplate WorkCard { get; }
        public NavigationDataTemplate Summary { get; }
        public NavigationDataTemplate InventoryIssue { get; }
        public NavigationDataTemplate InventoryIncome { get; }
        public NavigationDataTemplate InventoryIncomeCorrection { get; }
        public NavigationDataTemplate GetOrderBom { get; }
        public NavigationDataTemplate Documentation { get; }
        public NavigationDataTemplate GetOrderDocumentation { get; }
        public NavigationDataTemplate OperationHistory { get; }
        public NavigationDataTemplate AddProduct { get; }
        public NavigationDataTemplate BomTable { get; }
        public NavigationDataTemplate WorkCardSelection { get; }
        public NavigationDataTemplate InventoryTrash { get; }
        public NavigationDataTemplate IncomeDocumentToCorrectSelection { get; }
        public NavigationDataTemplate IncomeDocumentToPrintSelection { get; }
        public NavigationDataTemplate IssueCorrection { get; }
        public NavigationDataTemplate SelectionView { get; }
        
    }
}
