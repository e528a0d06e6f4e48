/*
 * Presents one grid row as a user step, acting as both querist and mutator for a
 * UserStepPresenter. ControlGroups maps each cell selector through a CellAdapterMapper into a
 * control. It wraps each control in its own single-control group with a new Guid and its position
 * as index. The detail option decides whether the step has no exit, a delete exit or a create
 * exit, and TakeExit runs the matching callback. The remaining members return fixed answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter {
    internal class GridRowToUserStepBridge : IUserStepQuerist, IUserStepMutator {
        /// <summary>
        /// Fixed colors for the delete and create exits, separate from _buttonColorCode, which is
        /// returned as the theme button color.
        /// </summary>
        private readonly ColorCode _deleteButtonColor = new ColorCode(208, 81, 70);
        private readonly ColorCode _createButtonColor = new ColorCode(76, 127, 83);
        /// <summary>
        /// Null until the first ControlGroups call, then cached, so listeners passed to later calls
        /// are never used.
        /// </summary>
        private IReadOnlyList<IdentifiedControlGroup> _groups;

        private readonly IReadOnlyCollection<IGridCellSelector> _cells;
        private readonly IControlPresenterFactory _controlPresenterFactory;
        private readonly ColorCode _buttonColorCode;
        private readonly GridDetailOption _option;
        private readonly Action _onDelete;
        private readonly Action _onCreate;
        private readonly IGridStrings _gridStrings;

        public GridRowToUserStepBridge(IReadOnlyCollection<IGridCellSelector> cells, IControlPresenterFactory controlPresenterFactory, ColorCode buttonColorCode, GridDetailOption option, Action onDelete, Action onCreate, IGridStrings gridStrings) {
            _cells = cells;
            _controlPresenterFactory = controlPresenterFactory;
            _buttonColorCode = buttonColorCode;
            _option = option;
            _onDelete = onDelete;
            _onCreate = onCreate;
            _gridStrings = gridStrings;
        }

        public IEnumerable<IdentifiedControlGroup> ControlGroups(IControlGroupUpdateReceiver updateReceiver, Action controlValueChangedAction, IControlCompletedListener controlCompletedListener, IControlMoveFocusListener moveFocusListener) {
            if (_groups == null) {
                var mapper = new CellAdapterMapper(_controlPresenterFactory, controlCompletedListener, moveFocusListener);
                // Index runs 0 to n-1 in cell order. For example, three cells give groups 0, 1 and
                // 2, and LayoutRowOfControlGroup returns these unchanged as rows.
                _groups = _cells.Select(c => c.Select(mapper)).Select((control, index) => new IdentifiedControlGroup(Guid.NewGuid(), new SingleControlGroup(control), index)).ToList();
            }
            return _groups;
        }

        private UserStepExit CreateDeletionExit() {
            return new UserStepExit(_gridStrings.DeleteRow, false, 0, true, _deleteButtonColor.ToSome());
        }

        private UserStepExit CreateCreationExit() {
            return new UserStepExit(_gridStrings.Create, false, 0, true, _createButtonColor.ToSome());
        }

        public IEnumerable<UserStepExit> Exits() {
            // The three branches line up with TakeExit's three branches in the same order: no
            // exits with Nop, the delete exit with _onDelete, the create exit with _onCreate.
            return _option.Match(Enumerable.Empty<UserStepExit>, () => Monads.Yield(CreateDeletionExit()), () => Monads.Yield(CreateCreationExit()));
        }

        public void TakeExit(UserStepExit exit) {
            // The exit argument is ignored; the option alone picks the callback, which is then
            // invoked.
            _option.Match<Action>(() => Fun.Nop, () => _onDelete, () => _onCreate)();
        }

        public bool IsAcceptable() {
            return true;
        }

        public ColorCode ThemeColorCodeForButton() {
            return _buttonColorCode;
        }

        public int LayoutRowOfControlGroup(int index) {
            return index;
        }

        public StepInstanceId StepInstanceIdentifier() {
            return new StepInstanceId(string.Empty);
        }

        public Guid UserStepIdentifier() {
            // Returns a new Guid on every call, so repeated calls never give the same identifier.
            return Guid.NewGuid();
        }

        public bool IsControlGroupSkippableWhenScanning(int index) {
            return false;
        }
    }
}
