/*
 * Backs a pinned step panel. It keeps the step's identity, colour and icon, and builds control
 * groups on demand. Each time controls are requested, the newest pinned instance of the step is
 * looked up again across the job and its parents. That instance's visible interaction items are
 * then turned into controls through a ControlSelectorFactory. The factory is given no-op listeners
 * and callbacks that throw NotSupportedException. The bridge also acts as its own focus handler
 * and never takes focus.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class PinnedStepBridge : IPinnedStepQuerist, IControlFocusHandler
    {
        private readonly Guid _pinnedStepId;
        private readonly Job _job;
        private readonly ColorCode _stepColorCode;
        private readonly string _iconString;
        private readonly ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlPresenterFactory _pinnedControlPresenterFactory;
        private readonly IGridViewModeProvider _gridViewModeProvider;
        private readonly IExceptionCatcher _exceptionCatcher;
        private readonly ColorCode _buttonColorCode;

        public PinnedStepBridge(
                PinnedStepInstance step,
                Job job,
                Func<int, string> indexThemeColorFunc,
                ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlPresenterFactory controlPresenterFactory,
                IGridViewModeProvider gridViewModeProvider,
                IExceptionCatcher exceptionCatcher,
                ColorCode buttonColorCode)
        {
            // A colour index of -1 gives white. Any other index is resolved to a theme colour
            // string, and if that string does not parse as a colour code the result is also white.
            _stepColorCode = step.BackgroundColorIndex != (-1)
                ? ColorCode.Parse(indexThemeColorFunc(step.BackgroundColorIndex)).Otherwise(ColorCode.White)
                : ColorCode.White;
            // A missing icon name becomes an empty string.
            _iconString = step.IconStringName ?? string.Empty;
            // Only the identity is kept, not the instance, so ControlGroups always works on the
            // newest instance.
            _pinnedStepId = step.Step.Identity;

            _job = job;
            _pinnedControlPresenterFactory = controlPresenterFactory;
            _gridViewModeProvider = gridViewModeProvider;
            _exceptionCatcher = exceptionCatcher;

            _buttonColorCode = buttonColorCode;
        }

        public ColorCode PinnedColorCode() => _stepColorCode;

        public PinnedStepId Id() => _pinnedStepId;

        public IEnumerable<IdentifiedControlGroup> ControlGroups(IControlGroupUpdateReceiver updateReceiver)
        {
            // The lookup runs when ControlGroups is called, not when the returned sequence is
            // enumerated.
            var step = GetLatestInstance(_job, _pinnedStepId);
            // The three throwing lambdas, the null listeners and the fixed Forwards movement are
            // passed positionally. This bridge is given as the focus handler.
            var selectorFactory = new ControlSelectorFactory(
                _pinnedControlPresenterFactory,
                _gridViewModeProvider,
                updateReceiver,
                _job.ExecutionIdentity,
                Nop,
                _exceptionCatcher,
                _ => { throw new NotSupportedException(); },
                _ => { throw new NotSupportedException(); },
                _ => { throw new NotSupportedException(); },
                new NullControlCompletedListener(),
                new NullControlMovePreviousListener(),
                _buttonColorCode,
                _ => false,
                true,
                () => Guid.Empty,
                ColorCode.White,
                new NullFeedbackService(),
                ExecutionMovement.Forwards,
                this);
            // The index is captured before hidden items are filtered out, so each group carries
            // the item's position in the full list. Example: items a, hidden b, c give groups with
            // indices 0 and 2. The sequence is lazy, so each enumeration calls Accept again.
            return step.InteractionItems
                .Select((item, i) => (item, i))
                .Where(r => !r.item.Hidden)
                .Select(r => (r.item.Accept(selectorFactory), r.i))
                .Select(t => new IdentifiedControlGroup(t.Item1.Item1, t.Item1.Item2, t.i));
        }

        public string IconString() => _iconString;

        /// <summary>
        /// GetAllPinnedSteps lists parents first and this job last, so Last picks the newest
        /// matching instance. Last throws InvalidOperationException if no pinned instance of this
        /// step exists.
        /// </summary>
        private static PinnedStepInstance GetLatestInstance(Job job, Guid pinnedStepId)
            => job.GetAllPinnedSteps().Last(s => s.Step.Identity == pinnedStepId);

        private static void Nop()
        { }

        /// <summary>
        /// Always false, so pinned controls never take focus.
        /// </summary>
        public bool GetFocus(InteractionItem interactionItem) => false;
    }
}
