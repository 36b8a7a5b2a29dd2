/*
 * Declares what a view model for inventory income exposes to its view: editable quantity strings
 * with read-only unit-of-measure labels, commands for the loaded and unloaded events and for
 * making a document, the services it uses, and delegate slots for load and document-creation
 * events.
 */
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Orders;
using System.Collections.Generic;
using System.Windows.Input;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
    /// <summary>
    /// All three delegates share the same single-object signature, but only IncomeViewDelegate
    /// types members of this interface.
    /// </summary>
    public delegate void IncomeViewDelegate(object arg);
    public delegate void IssueViewDelegate(object arg);
    public delegate void TrashViewDelegate(object arg);
    public interface IInventoryIncomeViewModel : IViewModel
    {
        IBomService BomService { get; }

        ICommand SelectionViewCommand { get; set; }

        string IncomeQuantity { get; set; }

        string IncomeQuantityUoM { get; }

        string IncomeQuantitySelected { get; set; }

        string IncomeQuantitySelectedUoM { get; }

        /// <summary>
        /// Unlike the selected quantity string beside it, this value is a read-only decimal.
        /// </summary>
        decimal IncomeQuantitySelectedConverter { get; }

        ICommand LoadedCommand { get; set; }

        ICommand UnloadedCommand { get; set; }

        ICommand MakeInventoryDocCommand { get; set; }

        INumericKeyboardServices NumericKeyboardServices { get; }

        IOrderRepository OrderRepository { get; }

        List<object> LastDocumentInfo { get; set; }

        /// <summary>
        /// These slots are settable, so callers can replace or clear a handler.
        /// </summary>
        IncomeViewDelegate AfterCreateDocument { get; set; }
        IncomeViewDelegate BeforeLoaded { get; set; }
        IncomeViewDelegate AfterLoaded { get; set; }
    }
}
