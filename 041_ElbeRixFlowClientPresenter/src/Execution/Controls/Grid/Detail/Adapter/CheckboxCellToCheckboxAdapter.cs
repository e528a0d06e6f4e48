/*
 * Lets a checkbox control stand in for a grid checkbox cell by keeping the cell's title and
 * checked state, which the cell presenter sets through Initialize. The checkbox control reads that
 * state, and a change from the control is stored and then passed back to the cell presenter once
 * it has been injected.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter
{
    public class CheckboxCellToCheckboxAdapter
        : ICellToControlAdapter<IGridCheckboxCellPresenter, IGridCheckboxCellView>
        , ICheckBoxQuerist
        , ICheckBoxMutator
        , IGridCheckboxCellView
    {
        private string _title = string.Empty;
        private bool _isChecked;
        /// <summary>
        /// Stays empty until Inject, so SetChecked before injection only updates the local state.
        /// </summary>
        private IMaybe<IGridCheckboxCellPresenter> _presenter = Actually.No<IGridCheckboxCellPresenter>();
        public string Prompt() => _title;
        public bool IsChecked() => _isChecked;
        public void SetChecked(bool isChecked)
        {
            _isChecked = isChecked;
            _presenter.IfSome(presenter => presenter.OnChangeCheckedness.Start(isChecked));
        }

        public void Initialize(string title, bool isChecked)
        {
            _title = title;
            _isChecked = isChecked;
        }

        /// <summary>
        /// Stores the presenter before starting its initialize command, so any SetChecked reached
        /// during initialization can already report back.
        /// </summary>
        public void Inject(IGridCheckboxCellPresenter presenter)
        {
            _presenter = presenter.ToSome();
            presenter.OnInitialize.Start();
        }
    }
}
