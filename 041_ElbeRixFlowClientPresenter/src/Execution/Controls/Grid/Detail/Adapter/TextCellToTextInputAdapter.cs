/*
 * Lets a grid text cell drive a text input control. The adapter serves as the control's querist
 * and mutator and as the cell presenter's view. Inject stores the presenter and starts
 * OnInitialize, whose view call, Initialize, sets the title and starting text. SetText from the
 * control keeps the text locally, marks it dirty and forwards it through OnChangeValue. The option
 * methods return fixed answers: single line, no uppercase, no mask and no forced keyboard, with
 * suggestions on, empty input allowed and IsGridTextInput true.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter {
    public class TextCellToTextInputAdapter : ICellToControlAdapter<IGridTextCellPresenter, IGridTextCellView>, ITextInputQuerist, ITextInputMutator, IGridTextCellView {
        private IMaybe<IGridTextCellPresenter> _presenter = Actually.No<IGridTextCellPresenter>();
        private string _value = string.Empty;
        private string _title = string.Empty;
        /// <summary>
        /// Becomes true on the first SetText and is never reset. Initialize leaves it alone, so
        /// text loaded from the cell does not count as dirty.
        /// </summary>
        private bool _isDirty = false;

        public string Prompt() {
            return _title;
        }

        public string Text() {
            return _value;
        }

        public bool IsMultiline() {
            return false;
        }

        public bool ForceUppercase() {
            return false;
        }

        public bool EnableSuggestions() {
            return true;
        }

        public bool PasswordMask() {
            return false;
        }

        public bool ForceNumericInput() {
            return false;
        }

        public bool ForceUrlInput() {
            return false;
        }

        public bool ForceEmailInput() {
            return false;
        }

        public bool AllowEmpty() {
            return true;
        }

        public bool IsOutputAcceptable() {
            return true;
        }

        public bool IsDirty() {
            return _isDirty;
        }

        public bool IsGridTextInput() {
            return true;
        }

        public void SetText(string text) {
            _value = text;
            _isDirty = true;
            // Without an injected presenter the edit stays only in this adapter.
            _presenter.IfSome(presenter => { presenter.OnChangeValue.Start(text); });
        }

        public void Initialize(string title, string value) {
            _title = title;
            _value = value;
        }

        public void Inject(IGridTextCellPresenter presenter) {
            _presenter = presenter.ToSome();
            presenter.OnInitialize.Start();
        }
    }
}
