/*
 * Builds the view-side list for a presented list. It turns the presenter's mixed sequence of
 * category and row entries into item view models in one collection. Initialize stores the prompt,
 * row-style flag, row count and strings, and maps each input entry through Create. Row clicks pass
 * the clicked row's position back to the presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
    using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListPresentation;
    using ElbeRix.Framework.Util;

    public class ListPresentationListViewModel
        : ControlViewModel
        , IListPresentationListView
    {
        /// <summary>
        /// The parameter is the clicked row's position, which is forwarded unchanged to the
        /// presenter's row-click step.
        /// </summary>
        private readonly Cmd<ListPresentationPosition> _rowClicked;

        public ListPresentationListViewModel(IListPresentationListPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            _rowClicked = new Cmd<ListPresentationPosition>(p => presenter.OnRowClick.Start(p), true);

            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }
        
        /// <summary>
        /// Created once and never replaced. Initialize appends to it, so the collection grows by
        /// every mapped entry each time Initialize is called.
        /// </summary>
        public ResettableCollection<ListPresentationListItemViewModel> Items { get; } = new ResettableCollection<ListPresentationListItemViewModel>();

        public string Prompt { get; private set; }
        
        public bool HasRowStyles { get; private set; }

        public int TotalRowsCount { get; private set; }

        public IListSelectionStrings Strings { get; private set; }

        public ICommand OnRowClick => _rowClicked;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string prompt, System.Collections.Generic.IEnumerable<Either<ListPresentationListCategory, ListPresentationListRow>> list, bool hasRowStyles, int totalAmountOfDataRows, IListSelectionStrings strings)
        {
            Prompt = prompt;
            Items.AddRange(list.Select(Create));
            HasRowStyles = hasRowStyles;
            // The count is passed in rather than taken from Items, because Items also holds
            // category entries. For example, 2 categories and 5 rows give 7 items but a count of
            // 5.
            TotalRowsCount = totalAmountOfDataRows;
            Strings = strings;
        }

        /// <summary>
        /// The Left case becomes a category entry carrying only its text; the Right case becomes a
        /// row entry. The cast gives both Match branches the common base type. The row's optional
        /// hyperlink is reduced to a flag: present gives true, absent gives false.
        /// </summary>
        private ListPresentationListItemViewModel Create(Either<ListPresentationListCategory, ListPresentationListRow> input)
        {
            return input.Match(
                cat => (ListPresentationListItemViewModel)new ListPresentationListCategoryViewModel(cat.Text),
                row => new ListPresentationListRowViewModel(row.LargeText, row.SmallText, row.Color, row.IsFirstItem, row.Position, row.Hyperlink.IsSome()));
        }
    }
}
