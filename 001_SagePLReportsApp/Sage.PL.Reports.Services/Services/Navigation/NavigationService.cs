/*
 * Drives screen changes with one current screen, a stack of screens to return to, and an optional
 * dialog screen that is never pushed onto the stack. The three commands, the SelectedView setter
 * and ShowSelectionView all change screens through ShowView. ShowView updates the stack, raises
 * SelectedView and sends a ViewChangedMessage. ShowSelectionView fills the selection view model,
 * shows the selection screen and polls until that screen ends the selection. While it waits,
 * Return and Home are locked unless back and cancel buttons were requested.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Navigation;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Messages.Interfaces;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces.Commands;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.ViewModels;

namespace Sage.PL.Reports.Services.Services.Navigation
{
    /// <summary>
    /// Keeps the shown screen and the screens shown before it. The selection view model is
    /// resolved only when a selection is shown: it needs the shell, which needs this service.
    /// </summary>
    public class NavigationService : NotifyPropertyChanged, INavigationService
    {
        /// <summary>
        /// With the selection screen's 4 rows this gives 12 items a page.
        /// </summary>
        private const int SelectionColumns = 3;

        private readonly IMessenger _messenger;
        private readonly IViews _views;
        /// <summary>
        /// The top of the stack is the screen that Return shows next. Home, Main and Login clear
        /// the stack, so the history never reaches back past them.
        /// </summary>
        private readonly Stack<NavigationDataTemplate> _history = new Stack<NavigationDataTemplate>();
        private NavigationDataTemplate _selectedView;
        /// <summary>
        /// Set while a selection is shown like a dialog. Leaving it forward pushes nothing, and
        /// going forward to the screen it came from counts as a return.
        /// </summary>
        private NavigationDataTemplate _dialogView;
        /// <summary>
        /// While true, Return and Home do nothing, so only ending the selection leaves that screen.
        /// </summary>
        private bool _selectionLocked;
        private string _title;

        public NavigationService(IMessenger messenger, IViews views)
        {
            _messenger = messenger;
            _views = views;

            SetViewCommand = new AwaitableCommand(SetView, false);
            ReturnCommand = new AwaitableCommand(Return, false);
            HomeCommand = new AwaitableCommand(Home, false);
        }

        public AwaitableCommand SetViewCommand { get; }

        public AwaitableCommand ReturnCommand { get; }

        public AwaitableCommand HomeCommand { get; }

        public NavigationDataTemplate SelectedView
        {
            get => _selectedView;
            set => ShowView(value, NavigationCommandKind.SetView);
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        public bool FromWorkCard { get; set; }

        public async Task<T> ShowSelectionView<T>(SelectionParam selectionParam, bool likeDialog = false, bool showBackAndCancelButton = false)
        {
            // Result is reset and IsActive is set before the screen is shown, so a result or an
            // ended state from an earlier selection cannot end this one early.
            var selection = ServiceLocator.Current.GetInstance<ISelectionViewModel>();
            selection.ReturnFunc = selectionParam.ReturnFunc;
            selection.ItemsSource = selectionParam.ItemSource;
            selection.FirstColumn = selectionParam.FirstColumn;
            selection.FirstColumnControlTemplate = selectionParam.FirstColumnItemTemplate;
            selection.Columns = SelectionColumns;
            selection.Result = null;
            selection.IsActive = true;

            ShowView(_views.SelectionView, NavigationCommandKind.SetView);
            // This is set after ShowView because ShowView clears _dialogView; the selection screen
            // then becomes the dialog.
            _dialogView = likeDialog ? _views.SelectionView : null;
            _selectionLocked = !showBackAndCancelButton;

            // The screen ends the selection by clearing IsActive, on a choice or when it unloads.
            while (selection.IsActive && SelectedView == _views.SelectionView)
            {
                // Polls every 100 ms. The loop also ends when another screen replaces the
                // selection, and Result may then still be null.
                await Task.Delay(100);
            }

            _selectionLocked = false;
            // A missing result, or one of another type, gives default(T), e.g. null for a class or
            // 0 for int.
            return selection.Result is T result ? result : default;
        }

        public void GoToDocumentation(GetDocumentationFor getDocumentationFor)
        {
            ShowView(_views.Documentation, NavigationCommandKind.SetView);
        }

        private Task SetView(object view)
        {
            // The parameter can be a view key string, which is looked up in IViews, or a template.
            // Anything else becomes null, which ShowView ignores.
            ShowView(view is string key ? _views.GetByKey(key) : view as NavigationDataTemplate, NavigationCommandKind.SetView);
            return Task.CompletedTask;
        }

        private Task Return(object parameter)
        {
            if (!_selectionLocked && _history.Count > 0)
            {
                ShowView(_history.Peek(), NavigationCommandKind.Return);
            }

            return Task.CompletedTask;
        }

        private Task Home(object parameter)
        {
            if (_selectionLocked)
            {
                return Task.CompletedTask;
            }

            // Screens opened from the work card lead home to the card, dropping the ones after it.
            if (FromWorkCard && _history.Contains(_views.WorkCard))
            {
                // Pops until the work card is on top; the Return kind then makes ShowView pop the
                // card itself as it becomes the current screen.
                while (_history.Peek() != _views.WorkCard)
                {
                    _history.Pop();
                }

                ShowView(_views.WorkCard, NavigationCommandKind.Return);
            }
            else
            {
                ShowView(_views.Main, NavigationCommandKind.Home);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// A screen left forward goes into the history, unless it was shown like a dialog; going
        /// forward from a dialog to the screen it was opened from closes it like a return.
        /// </summary>
        private void ShowView(NavigationDataTemplate view, NavigationCommandKind kind)
        {
            if (view == null || view == _selectedView)
            {
                return;
            }

            // E.g. with history [Main, WorkCard] and a selection shown as a dialog from WorkCard,
            // setting WorkCard again is treated as a return. WorkCard is popped instead of the
            // selection being pushed.
            if (kind == NavigationCommandKind.SetView && _selectedView == _dialogView && _history.Count > 0 && _history.Peek() == view)
            {
                kind = NavigationCommandKind.Return;
            }

            if (kind == NavigationCommandKind.Return)
            {
                _history.Pop();
            }
            else if (kind == NavigationCommandKind.Home || view == _views.Main || view == _views.Login)
            {
                _history.Clear();
            }
            else if (_selectedView != null && _selectedView != _dialogView)
            {
                // The first screen, when there is no current one, and a dialog screen are never
                // pushed.
                _history.Push(_selectedView);
            }

            // Reaching these screens ends a trip that was opened from the work card.
            if (view == _views.WorkCard || view == _views.Main || view == _views.Login)
            {
                FromWorkCard = false;
            }

            // A dialog lasts only while it is the shown screen; ShowSelectionView sets it again
            // after this call.
            _dialogView = null;
            _selectedView = view;
            OnPropertyChanged(nameof(SelectedView));
            // The message tells listeners whether the login screen is now shown.
            _messenger.Send(new ViewChangedMessage(view == _views.Login));
        }
    }
}
