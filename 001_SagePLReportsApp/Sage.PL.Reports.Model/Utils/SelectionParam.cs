using System;
using System.Collections.Generic;
using System.Windows;
using Sage.PL.Reports.Common.Navigation;

namespace Sage.PL.Reports.Model.Utils
{
    /// <summary>
    /// What the selection screen shows and where it returns to. The WPF values are kept in object
    /// fields: EF loads every type of this assembly, and a WPF-typed field cannot load without
    /// WPF (tests under Mono).
    /// </summary>
    public class SelectionParam
    {
        private readonly object _returnFunc;
        private object _firstColumnItemTemplate;

        /// <param name="returnFunc">Gives the screen to show after the choice, from the chosen objects.</param>
        public SelectionParam(Func<List<object>, NavigationDataTemplate> returnFunc)
        {
            _returnFunc = returnFunc;
        }

        public Func<List<object>, NavigationDataTemplate> ReturnFunc => (Func<List<object>, NavigationDataTemplate>)_returnFunc;

        public List<SelectionItem> ItemSource { get; set; }

        /// <summary>
        /// Cell of the grid's first row where the entries start.
        /// </summary>
        public int FirstColumn { get; set; }

        /// <summary>
        /// Template of the control put before the entries (e.g. a keyboard button).
        /// </summary>
        public DataTemplate FirstColumnItemTemplate
        {
            get => (DataTemplate)_firstColumnItemTemplate;
            set => _firstColumnItemTemplate = value;
        }
    }
}
