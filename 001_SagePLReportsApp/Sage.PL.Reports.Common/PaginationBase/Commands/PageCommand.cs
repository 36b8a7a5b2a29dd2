/*
 * Base of the paging commands. Execute re-checks CanExecute and moves CurrentPage by the subclass
 * step. It then refreshes the view so the page filter runs again, and re-evaluates both commands
 * so their enabled flags follow the new page.
 */
using System;
using System.Windows.Input;

namespace Sage.PL.Reports.Common.PaginationBase.Commands
{
    /// <summary>
    /// Moves a paged screen by one page; CanExecute also updates the matching *PageEnabled flag.
    /// </summary>
    public abstract class PageCommand : ICommand
    {
        private readonly int _step;

        protected PageCommand(PageViewModelBase page, int step)
        {
            Page = page;
            _step = step;
        }

        protected PageViewModelBase Page { get; }

        public event EventHandler CanExecuteChanged
        {
            // WPF re-queries CanExecute on RequerySuggested, which it raises on its own input
            // events.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public abstract bool CanExecute(object parameter);

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            // With 3 pages and page 2 shown, Next gives page 3; its re-check then sets
            // NextPageEnabled false and PreviousPageEnabled true.
            Page.CurrentPage += _step;
            Page.ViewList.View?.Refresh();
            Page.NextPageCommand?.CanExecute(null);
            Page.PreviousPageCommand?.CanExecute(null);
        }
    }
}
