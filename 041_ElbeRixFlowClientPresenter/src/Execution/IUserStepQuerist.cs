/*
 * Supplies a user step's identity, control groups, layout rows, exits, acceptability and button
 * theme color.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Values;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IUserStepQuerist
    {
        StepInstanceId StepInstanceIdentifier();
        Guid UserStepIdentifier();
        /// <summary>
        /// Builds the control groups and hands each one the callbacks it uses to report group
        /// updates, value changes, completion and focus moves.
        /// </summary>
        IEnumerable<IdentifiedControlGroup> ControlGroups(IControlGroupUpdateReceiver updateReceiver, Action controlValueChangedAction, IControlCompletedListener controlCompletedListener, IControlMoveFocusListener moveFocusListener);
        /// <summary>
        /// Both index queries take the position of a control group in the sequence that
        /// ControlGroups returns.
        /// </summary>
        int LayoutRowOfControlGroup(int index);
        bool IsControlGroupSkippableWhenScanning(int index);
        IEnumerable<UserStepExit> Exits();
        bool IsAcceptable();
        ColorCode ThemeColorCodeForButton();
    }
}
