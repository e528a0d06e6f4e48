/*
 * Fullscreen list selection control backed by a presenter. The constructor enrols and starts
 * OnInitialize, and the presenter fills and changes Items through the IListSelectionListView
 * members. Create turns each Either from the presenter into a category or row entry. An entry's
 * click action first executes ControlFocusedCommand and then reports the toggle to the presenter,
 * while collapse and selection state stay in the presenter's objects and are read through
 * delegates. Editing the filter text runs OnChangeFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen
{
    public class ListSelectionListViewModel : ControlViewModel, IListSelectionListView
    {
        private readonly IListSelectionListPresenter _presenter;
        private readonly Cmd<string> _filterCmd;

        public ListSelectionListViewModel(IListSelectionListPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            // The command parameter is passed to OnChangeFilter as the filter text. The command
            // starts enabled.
            _filterCmd = new Cmd<string>(s => _presenter.OnChangeFilter.Run(s), true);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Get-only and created once, so updates clear, add or replace ranges in this one
        /// collection instead of assigning a new one.
        /// </summary>
        public ResettableCollection<ListSelectionFullscreenItemViewModel> Items { get; } = new ResettableCollection<ListSelectionFullscreenItemViewModel>();

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public int TotalAmount { get; private set; }

        public string Title { get; private set; }
        public bool AllowMulti { get; private set; }
        public bool MakeItemStyleSpace { get; private set; }
        public string SearchFilter { get; private set; }
        public bool ShouldTakeFocus { get; private set; }
        public IListSelectionStrings Strings { get; private set; }

        public event EventHandler Closed;

        public ICommand ChangeFilter => _filterCmd;

        void IListSelectionListView.Close() => Closed?.Invoke(this, EventArgs.Empty);

        void IListSelectionListView.Initialize(string title, IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, IListSelectionStrings strings, bool allowMulti, string searchFilter, bool makeItemStyleSpace, bool canUseCameraScanner, int totalAmount, bool takeFocus)
        {
            ShouldTakeFocus = takeFocus;
            TotalAmount = totalAmount;
            Title = title;
            Strings = strings;
            AllowMulti = allowMulti;
            MakeItemStyleSpace = makeItemStyleSpace;
            SearchFilter = searchFilter;
            // Appends to Items without clearing first. canUseCameraScanner is not stored.
            Items.AddRange(list.Select<Either<ListSelectionListCategory, ListSelectionListRow>, ListSelectionFullscreenItemViewModel>(Create));
        }

        /// <summary>
        /// The category and row objects are captured in closures, so IsCollapsed and IsSelected
        /// read cat.IsCollapsed and row.IsSelected anew on each access.
        /// </summary>
        private ListSelectionFullscreenItemViewModel Create(Either<ListSelectionListCategory, ListSelectionListRow> input) =>
            input.Match<ListSelectionFullscreenItemViewModel>(
                cat => new ListSelectionFullscreenCategoryViewModel(cat.Title, () =>
                {
                    // ControlFocusedCommand runs before the toggle, so focus is reported first.
                    ControlFocusedCommand.Execute(null);
                    _presenter.OnToggleCategory.Run(cat.Category);
                }, () => cat.IsCollapsed),
                row => new ListSelectionFullscreenRowViewModel(row.LargeText, row.SmallText, row.Color, () => row.IsSelected,
                    row.IsFirstInCategory, () =>
                    {
                        ControlFocusedCommand.Execute(null);
                        _presenter.OnToggleSelected.Run(row.Position);
                    }));

        /// <summary>
        /// Selection is read live from the row objects, so nothing is stored here. In single-select
        /// mode Items is re-raised so every row reads IsSelected again. In multi-select mode
        /// nothing is raised. position and selected are not used.
        /// </summary>
        void IListSelectionListView.UpdateItemSelectedness(ListSelectionPosition position, bool selected)
        {
            if (!AllowMulti)
            {
                RaisePropertyChanged(nameof(Items));
            }
        }

        void IListSelectionListView.UpdateList(IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, string searchFilter)
        {
            // Full replacement: clear, rebuild every entry, store the new filter, then notify.
            Items.Clear();
            Items.AddRange(list.Select<Either<ListSelectionListCategory, ListSelectionListRow>, ListSelectionFullscreenItemViewModel>(Create));
            SearchFilter = searchFilter;
            RaisePropertyChanged(nameof(Items));
        }

        void IListSelectionListView.UpdateList(IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, UpdateRange rangeToReplace)
        {
            // Partial replacement swaps the OldCount entries starting at Index for the new ones.
            // For example, Index 4 and OldCount 2 replace entries 4 and 5 with however many the
            // list yields. SearchFilter is left unchanged.
            Items.ReplaceRange(rangeToReplace.Index, rangeToReplace.OldCount, list.Select<Either<ListSelectionListCategory, ListSelectionListRow>, ListSelectionFullscreenItemViewModel>(Create));
            RaisePropertyChanged(nameof(Items));
        }
    }
}
