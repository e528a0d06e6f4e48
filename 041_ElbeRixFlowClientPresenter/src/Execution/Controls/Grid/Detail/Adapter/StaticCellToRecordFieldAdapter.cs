/*
 * Lets a read-only record field control display a static grid cell. The cell presenter sets the
 * title and text through the view methods, and the record field reads them through Text and
 * Prompt. Each text update publishes on the shared receiver so the field reloads.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter
{
    public class StaticCellToRecordFieldAdapter
        : ICellToControlAdapter<IGridStaticCellPresenter, IGridStaticCellView>
        , IRecordFieldQuerist
        , IGridStaticCellView
    {
        /// <summary>
        /// The Receiver that CellAdapterMapper also hands to the record field presenter, which the
        /// field uses to learn that the text changed.
        /// </summary>
        private readonly IPublisher _refreshValuePublisher;
        private string _title = string.Empty;
        private string _text = string.Empty;

        public StaticCellToRecordFieldAdapter(IPublisher refreshValuePublisher)
        {
            _refreshValuePublisher = refreshValuePublisher;
        }

        /// <summary>
        /// No presenter is kept because a static cell never sends edits back; starting
        /// initialization lets the presenter push its title and text.
        /// </summary>
        public void Inject(IGridStaticCellPresenter presenter) => presenter.OnInitialize.Start();
        public string Text() => _text;
        public string Prompt() => _title;
        public bool BigText() => false;

        public void Initialize(string title, string text)
        {
            _title = title;
            _text = text;
        }

        /// <summary>
        /// The text is stored before publishing, so a field that reloads on the signal reads the
        /// new value.
        /// </summary>
        public void UpdateText(string text)
        {
            _text = text;
            _refreshValuePublisher.Publish();
        }
    }
}
