namespace Sage.PL.Reports.Common.PaginationBase.Commands
{
    /// <summary>
    /// Shows the next page; enabled while CurrentPage is below TotalPages.
    /// </summary>
    public class NextPageCommand : PageCommand
    {
        public NextPageCommand(PageViewModelBase page) : base(page, 1)
        {
        }

        public override bool CanExecute(object parameter)
        {
            Page.NextPageEnabled = Page.CurrentPage < Page.TotalPages;
            return Page.NextPageEnabled;
        }
    }
}
