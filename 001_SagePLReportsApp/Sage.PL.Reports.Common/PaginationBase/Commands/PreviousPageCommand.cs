namespace Sage.PL.Reports.Common.PaginationBase.Commands
{
    /// <summary>
    /// Shows the previous page; enabled while CurrentPage is above 1.
    /// </summary>
    public class PreviousPageCommand : PageCommand
    {
        public PreviousPageCommand(PageViewModelBase page) : base(page, -1)
        {
        }

        public override bool CanExecute(object parameter)
        {
            Page.PreviousPageEnabled = Page.CurrentPage > 1;
            return Page.PreviousPageEnabled;
        }
    }
}
