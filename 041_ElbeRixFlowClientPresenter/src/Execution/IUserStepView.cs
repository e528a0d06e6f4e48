/*
 * The user-step view is built once from the step identity, the control selectors and a layout.
 * Later changes replace a range of controls or only re-apply the layout, and FocusControl moves
 * focus by index.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IUserStepView
    {
        void Initialize(StepInstanceId stepInstanceId, Guid userStepIdentifier, IReadOnlyList<IControlSelector> controlSelectors, IControlLayout layout);
        void UpdateControlRange(Int32 start, Int32 count, IReadOnlyList<IControlSelector> newControlSelectors, IControlLayout layout);
        void UpdateLayout(IControlLayout layout);
        void FocusControl(Int32 index);
    }
}
