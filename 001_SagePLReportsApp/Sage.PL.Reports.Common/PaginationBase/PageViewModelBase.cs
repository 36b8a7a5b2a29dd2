using System;
using System.Collections;
using System.Windows.Data;
using System.Windows.Input;

namespace Sage.PL.Reports.Common.PaginationBase
{
    /// <summary>
    /// Base of the paged screens. ViewList shows its source one page at a time: view_Filter
    /// accepts only the items of CurrentPage, ItemPerPage items to a page. After changing the
    /// source or the page size, set TotalPages (CalculateTotalPages) and call
    /// NextPageCommand.CanExecute to update NextPageEnabled.
    /// </summary>
    public abstract class PageViewModelBase : NotifyPropertyChanged
    {
        private CollectionViewSource _viewList;
        private int _currentPage = 1;
        private int _itemPerPage;
        private int _totalPages;
        private bool _nextPageEnabled;
        private bool _previousPageEnabled;

        protected PageViewModelBase()
        {
            ViewList = new CollectionViewSource();
        }

        public CollectionViewSource ViewList
        {
            get => _viewList;
            set
            {
                _viewList = value;
                OnPropertyChanged(nameof(ViewList));
            }
        }

        public ICommand NextPageCommand { get; set; }

        public ICommand PreviousPageCommand { get; set; }

        /// <summary>
        /// 1-based number of the page shown.
        /// </summary>
        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
            }
        }

        public int ItemPerPage
        {
            get => _itemPerPage;
            set
            {
                _itemPerPage = value;
                OnPropertyChanged(nameof(ItemPerPage));
            }
        }

        public int TotalPages
        {
            get => _totalPages;
            set
            {
                _totalPages = value;
                OnPropertyChanged(nameof(TotalPages));
            }
        }

        public bool NextPageEnabled
        {
            get => _nextPageEnabled;
            set
            {
                _nextPageEnabled = value;
                OnPropertyChanged(nameof(NextPageEnabled));
            }
        }

        public bool PreviousPageEnabled
        {
            get => _previousPageEnabled;
            set
            {
                _previousPageEnabled = value;
                OnPropertyChanged(nameof(PreviousPageEnabled));
            }
        }

        /// <summary>
        /// Pages needed for count items at ItemPerPage items a page; an empty list still has one
        /// page.
        /// </summary>
        public int CalculateTotalPages(int count)
        {
            if (ItemPerPage <= 0)
            {
                return 1;
            }

            return Math.Max(1, (count + ItemPerPage - 1) / ItemPerPage);
        }

        /// <summary>
        /// The page that holds the item at index, or -1 when the index lies outside the pages.
        /// </summary>
        public int FindItemPage(int index)
        {
            if (index < 0 || ItemPerPage <= 0)
            {
                return -1;
            }

            var page = index / ItemPerPage + 1;
            return page <= TotalPages ? page : -1;
        }

        /// <summary>
        /// Filter for ViewList: accepts an item when its position in the source falls on
        /// CurrentPage. An item that another filter of the list has rejected stays rejected.
        /// </summary>
        public void view_Filter(object sender, FilterEventArgs e)
        {
            var source = (sender as CollectionViewSource)?.Source as IEnumerable;
            var index = IndexOf(source, e.Item);
            var first = (CurrentPage - 1) * ItemPerPage;
            e.Accepted = e.Accepted && index >= first && index < first + ItemPerPage;
        }

        private static int IndexOf(IEnumerable source, object item)
        {
            if (source is IList list)
            {
                return list.IndexOf(item);
            }

            var index = 0;
            foreach (var element in source ?? new object[0])
            {
                if (Equals(element, item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }
    }
}
