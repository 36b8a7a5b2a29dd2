using System;
using System.Collections.Generic;
using System.Windows;
using Sage.PL.Reports.Common.Navigation;

namespace Sage.PL.Reports.Services.Interfaces.ViewModels
{
    /// <summary>
    /// The selection screen as the navigation fills and reads it: the chosen item goes into
    /// Result, and IsActive turning false ends the selection.
    /// </summary>
    public interface ISelectionViewModel
    {
        Func<List<object>, NavigationDataTemplate> ReturnFunc { get; set; }

        object Result { get; set; }

        bool IsActive { get; set; }

        IEnumerable<object> ItemsSource { get; set; }

        DataTemplate FirstColumnControlTemplate { get; set; }

        int FirstColumn { get; set; }

        int Columns { get; set; }
    }
}
