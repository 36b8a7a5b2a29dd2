/*
 * Gives typed access to the application's screen templates: each named property returns one
 * screen's NavigationDataTemplate, and GetByKey reaches the same resources by a string key, the
 * form in which INavigationService.SetViewCommand can also name a screen.
 */
using System.Windows;
using Sage.PL.Reports.Common.Navigation;

namespace Sage.PL.Reports.Services.Interfaces.Navigation
{
    /// <summary>
    /// The screens' templates from the application's resources, one per screen.
    /// </summary>
    public interface IViews
    {
        /// <summary>
        /// The template under the resource key, or null when the key holds no navigation template.
        /// </summary>
        NavigationDataTemplate GetByKey(string key);

        /// <summary>
        /// Only these two screens and NumericKeyBoard have setters, so code holding IViews can
        /// replace the template returned for them.
        /// </summary>
        NavigationDataTemplate CardsUserOperations { get; set; }
        NavigationDataTemplate GridUserOperations { get; set; }
        NavigationDataTemplate StartedOperation { get; }
        /// <summary>
        /// The two keyboards are plain DataTemplates, not navigation screens, so they fit a slot
        /// such as SelectionParam.FirstColumnItemTemplate rather than SelectedView.
        /// </summary>
        DataTemplate NumericKeyBoard { get; set; }
        DataTemplate KeyBoard { get; }
        NavigationDataTemplate Login { get; }
        NavigationDataTemplate Main { get; }
        NavigationDataTemplate GetOrder { get; }
        NavigationDataTemplate WorkCard { get; }
        NavigationDataTemplate Summary { get; }
        NavigationDataTemplate InventoryIssue { get; }
        NavigationDataTemplate InventoryIncome { get; }
        NavigationDataTemplate InventoryIncomeCorrection { get; }
        NavigationDataTemplate GetOrderBom { get; }
        NavigationDataTemplate Documentation { get; }
        NavigationDataTemplate GetOrderDocumentation { get; }
        NavigationDataTemplate OperationHistory { get; }
        NavigationDataTemplate AddProduct { get; }
        NavigationDataTemplate BomTable { get; }
        NavigationDataTemplate WorkCardSelection { get; }
        NavigationDataTemplate InventoryTrash { get; }
        NavigationDataTemplate IncomeDocumentToCorrectSelection { get; }
        NavigationDataTemplate IncomeDocumentToPrintSelection { get; }
        NavigationDataTemplate IssueCorrection { get; }
        NavigationDataTemplate SelectionView { get; }
    }
}
