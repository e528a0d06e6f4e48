/*
 * Lets a pinned step be presented as a user step by answering user-step queries with the pinned
 * step's control groups and identifier and with fixed values for the rest: no exits, always
 * acceptable, no group skippable while scanning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// This presenter is a Bridge that allows the PinnedStepPresenter to easily use the UserStep
    /// </summary>
    internal class PinnedToUserStepAdapter : IUserStepQuerist, IUserStepMutator
    {
        private readonly IPinnedStepQuerist _querist;
        private readonly ColorCode _buttonColorCode;

        public PinnedToUserStepAdapter([NotNull] IPinnedStepQuerist querist, ColorCode buttonColorCode)
        {
            _querist = querist;
            _buttonColorCode = buttonColorCode;
        }

        public IEnumerable<IdentifiedControlGroup> ControlGroups
            (IControlGroupUpdateReceiver updateReceiver, Action controlValueChangedAction,
                IControlCompletedListener controlCompletedListener, IControlMoveFocusListener moveFocusListener)
        {
            // Only the update receiver reaches the pinned querist; the value-changed action and
            // the completion and focus listeners are dropped.
            return _querist.ControlGroups(updateReceiver);
        }

        public IEnumerable<UserStepExit> Exits() { return Enumerable.Empty<UserStepExit>(); }

        public bool IsAcceptable() { return true; }

        public ColorCode ThemeColorCodeForButton() { return _buttonColorCode; }

        public bool IsControlGroupSkippableWhenScanning(int index) { return false; }
        public int LayoutRowOfControlGroup(int index) { return index; }  // Control groups are in their own layout row, so index pos == row

        /// <summary>
        /// Built from the pinned step's Guid in string form, the same text the implicit Guid
        /// conversion of StepInstanceId produces.
        /// </summary>
        public StepInstanceId StepInstanceIdentifier() { return new StepInstanceId(_querist.Id().ToString()); }

        public Guid UserStepIdentifier() { return _querist.Id(); }

        /// <summary>
        /// With Exits empty there is nothing to take, so the call does nothing.
        /// </summary>
        public void TakeExit(UserStepExit exit) { }
    }
}
