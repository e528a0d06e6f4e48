/*
 * Binds a grid detail cell that picks one of a list of strings. The presenter supplies the items
 * and the selected index through Initialize or Update. Each item keeps its position as its index,
 * and a user selection is sent back to the presenter as that index.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    using System.Collections.Generic;
    using System.Linq;
    using Execution.Controls.Grid.Cells.ValueList;

    public class GridValueListCellViewModel : GridDetailCellViewModel, IGridValueListCellView
    {
        private ListItem _selectedItem;

        public List<ListItem> Items { get; private set; }

        private readonly IGridValueListCellPresenter _presenter;

        public GridValueListCellViewModel(IGridValueListCellPresenter presenter)
        {
            _presenter = presenter;

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public string Title { get; private set; }

        public void Initialize(string title, IReadOnlyList<string> items, int selectedIndex)
        {
            Title = title;
            CreateItems(items, selectedIndex);
        }

        /// <summary>
        /// Index is the item's position in the list the presenter supplied, so the presenter
        /// receives the same index it sent.
        /// </summary>
        public class ListItem : IMenuSelectionItemIndex
        {
            public ListItem(string value, int index)
            {
                Value = value;
                Index = index;
            }

            public string Value { get; }

            public int Index { get; }

            public int GetIndex() => Index;
        }

        public ListItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                // A null assignment leaves no selection and the presenter is not notified.
                if (value != null)
                {
                    _presenter.OnSelectedIndex.Start(value.Index);
                }
            }
        }

        public void Update(IReadOnlyList<string> items, int selectedIndex)
        {
            CreateItems(items, selectedIndex);
            // The view is notified after the items and selection are rebuilt.
            PropertyChangedAction();
        }

        private void CreateItems(IReadOnlyCollection<string> items, int selectedIndex)
        {
            Items = items.Select((item, index) => new ListItem(item, index)).ToList();
            // An out-of-range index clears the selection. With 3 items, index 3 or −1 gives null.
            // This writes the field, so no selection is reported back to the presenter.
            _selectedItem = items.Count > selectedIndex && selectedIndex >= 0 ? Items[selectedIndex] : null;
            RaisePropertyChanged(nameof(Items));
        }
    }
}
