/*
 * Lets a grid numeric cell drive a numeric input control. The adapter is the control's querist and
 * mutator and also the cell presenter's view. Inject stores the presenter and starts its
 * OnInitialize, whose view call is Initialize here, setting the title and value. SetValue from the
 * control updates the local copy and forwards it through OnChangeValue. Empty input is always
 * allowed and any output is accepted.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter {
    public class NumericCellToNumericInputAdapter : ICellToControlAdapter<IGridNumericCellPresenter, IGridNumericCellView>, INumericInputQuerist, INumericInputMutator, IGridNumericCellView {
        private string _title = string.Empty;
        private decimal? _value;
        private IMaybe<IGridNumericCellPresenter> _presenter = Actually.No<IGridNumericCellPresenter>();

        public string Prompt() {
            return _title;
        }

        public string Value() {
            // Null becomes an empty string; otherwise decimal.ToString applies the current
            // culture, so 12.5m may show as "12.5" or "12,5".
            return _value.HasValue ? _value.Value.ToString() : string.Empty;
        }

        public bool AllowEmpty() {
            return true;
        }

        public bool IsOutputAcceptable() {
            return true;
        }

        public void SetValue(decimal? value) {
            _value = value;
            // Before Inject, _presenter is empty, so the value is kept only locally and not
            // forwarded.
            _presenter.IfSome(presenter => { presenter.OnChangeValue.Start(value); });
        }

        public void Initialize(string title, decimal? value) {
            _title = title;
            _value = value;
        }

        public void Inject(IGridNumericCellPresenter presenter) {
            _presenter = presenter.ToSome();
            presenter.OnInitialize.Start();
        }
    }
}
