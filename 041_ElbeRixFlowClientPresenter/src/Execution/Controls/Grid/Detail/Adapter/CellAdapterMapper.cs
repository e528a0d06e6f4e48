/*
 * Turns each kind of grid cell presenter into a selector for an ordinary input control, so a row's
 * cells can be edited with the same controls used outside the grid. Each cell method creates an
 * adapter that acts both as the cell's view and as the control's querist and mutator. It links the
 * adapter and the cell presenter through Enrol, then asks the factory for the matching control
 * presenter and wraps it in a selector. The completed and move-focus listeners given to the
 * constructor are shared by every text and numeric control it builds.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter
{
    public class CellAdapterMapper
        : IGridCellMapper<IControlSelector>
    {
        /// <summary>
        /// Builds every control presenter; each cell method hands it the adapter in place of the
        /// control's own querist and mutator.
        /// </summary>
        private readonly IControlPresenterFactory _controlPresenterFactory;
        /// <summary>
        /// One listener instance is passed to each text, numeric and value-list control this mapper
        /// creates.
        /// </summary>
        private readonly IControlCompletedListener _controlCompletedListener;
        private readonly IControlMoveFocusListener _movePreviousListener;

        public CellAdapterMapper(IControlPresenterFactory controlPresenterFactory, IControlCompletedListener controlCompletedListener, IControlMoveFocusListener movePreviousListener)
        {
            _controlPresenterFactory = controlPresenterFactory;
            _controlCompletedListener = controlCompletedListener;
            _movePreviousListener = movePreviousListener;
        }

        public IControlSelector TextCell(IGridTextCellPresenter presenter)
        {
            var adapter = new TextCellToTextInputAdapter();
            Enrol(adapter, presenter, adapter);
            // The multiline flag is read from the adapter after Enrol, so it reflects whatever the
            // injected presenter set during enrolment.
            return new TextInputSelector(_controlPresenterFactory.CreateTextInputPresenter(adapter, adapter, _controlCompletedListener, _movePreviousListener, false), adapter.IsMultiline());
        }

        public IControlSelector ValueListCell(IGridValueListCellPresenter presenter)
        {
            // The same Receiver goes to the adapter and to the control presenter, so the adapter
            // can signal the control to reload its value.
            var refresh = new Receiver();
            var adapter = new ValueListCellToMenuSelectionAdapter(refresh);
            Enrol(adapter, presenter, adapter);
            return new MenuSelectionSelector(_controlPresenterFactory.CreateMenuSelectionPresenter(adapter, adapter, _controlCompletedListener, refresh, false));
        }

        public IControlSelector CheckBoxCell(IGridCheckboxCellPresenter presenter)
        {
            var adapter = new CheckboxCellToCheckboxAdapter();
            Enrol(adapter, presenter, adapter);
            return new CheckBoxSelector(_controlPresenterFactory.CreateCheckBoxPresenter(adapter, adapter));
        }

        public IControlSelector StaticCell(IGridStaticCellPresenter presenter)
        {
            var refresh = new Receiver();
            var adapter = new StaticCellToRecordFieldAdapter(refresh);
            Enrol(adapter, presenter, adapter);
            return new RecordFieldSelector(_controlPresenterFactory.CreateRecordFieldPresenter(adapter, refresh));
        }

        public IControlSelector NumericCell(IGridNumericCellPresenter presenter)
        {
            var adapter = new NumericCellToNumericInputAdapter();
            Enrol(adapter, presenter, adapter);
            return new NumericInputSelector(_controlPresenterFactory.CreateNumericInputPresenter(adapter, adapter, _controlCompletedListener, _movePreviousListener, false));
        }
        /// <summary>
        /// The constraint TAdapter : TView lets the adapter itself be enrolled as the presenter's
        /// view. Enrolment comes before Inject, so when Inject starts the presenter's initialize
        /// command, as the checkbox and static adapters do, the presenter already has its view.
        /// </summary>
        private void Enrol<TAdapter, TPresenter, TView>(TAdapter adapter, TPresenter presenter, TView a) where TAdapter : ICellToControlAdapter<TPresenter, TView>, TView where TPresenter : IGridCellPresenter<TView>
        {
            presenter.Enrol(adapter);
            adapter.Inject(presenter);
        }
    }
}
