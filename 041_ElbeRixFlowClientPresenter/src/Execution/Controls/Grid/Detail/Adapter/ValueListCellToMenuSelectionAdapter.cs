/*
 * Lets a grid value-list cell drive a menu selection control. The adapter is the control's querist
 * and mutator and the cell presenter's view. Inject stores the presenter and starts OnInitialize,
 * which fills the title, items and index through Initialize. SetSelectedIndex records the choice
 * locally and forwards it through OnSelectedIndex. When the presenter refreshes, Update replaces
 * the items and index and then publishes on the refresh publisher, so listeners can read the new
 * list. No empty option is offered or allowed.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter {
    public class ValueListCellToMenuSelectionAdapter : ICellToControlAdapter<IGridValueListCellPresenter, IGridValueListCellView>, IMenuSelectionQuerist, IMenuSelectionMutator, IGridValueListCellView {
        private readonly IPublisher _refreshValuePublisher;
        private IReadOnlyList<string> _items = new List<string>();
        /// <summary>
        /// Starts at 0 with an empty item list until Initialize supplies the real values.
        /// </summary>
        private int _selectedIndex = 0;
        private IMaybe<IGridValueListCellPresenter> _presenter = Actually.No<IGridValueListCellPresenter>();
        private string _title = string.Empty;

        public ValueListCellToMenuSelectionAdapter(IPublisher refreshValuePublisher) {
            _refreshValuePublisher = refreshValuePublisher;
        }

        public void Inject(IGridValueListCellPresenter presenter) {
            _presenter = presenter.ToSome();
            presenter.OnInitialize.Start();
        }

        public string Prompt() {
            return _title;
        }

        public IReadOnlyList<string> Values() {
            return _items;
        }

        public int SelectedIndex() {
            return _selectedIndex;
        }

        public bool HasEmptyOption() {
            return false;
        }

        public bool AllowEmptyOption() {
            return false;
        }

        public bool IsOutputAcceptable() {
            // Only a negative index is rejected: -1 gives false, while 0 or higher gives true.
            return _selectedIndex >= 0;
        }

        public void SetSelectedIndex(int index) {
            _selectedIndex = index;
            _presenter.IfSome(presenter => { presenter.OnSelectedIndex.Start(index); });
        }

        public void Initialize(string title, IReadOnlyList<string> items, int selectedIndex) {
            _title = title;
            _items = items;
            _selectedIndex = selectedIndex;
        }

        public void Update(IReadOnlyList<string> items, int selectedIndex) {
            _items = items;
            _selectedIndex = selectedIndex;
            // Publishes after both fields are set, so anything reacting to the signal reads the
            // new items and index.
            _refreshValuePublisher.Publish();
        }
    }
}
