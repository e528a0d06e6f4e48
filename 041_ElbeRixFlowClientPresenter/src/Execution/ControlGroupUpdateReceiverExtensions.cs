using System;
using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// Useful helpers to simplify using control group update receivers.
    /// </summary>
    public static class ControlGroupUpdateReceiverExtensions
    {
        /// <summary>
        /// Updates the given control group, but only if the range is not empty.
        /// </summary>
        /// <seealso cref="IControlGroupUpdateReceiver.Update"/>
        /// <param name="receiver">The receiver to update</param>
        /// <param name="controlGroupId">The control group identifier</param>
        /// <param name="range">The range of controls to update in the control group with</param>
        public static void Update([NotNull] this IControlGroupUpdateReceiver receiver, Guid controlGroupId,
            UpdateRange range)
        {
            // An empty range sends no notification, so receivers never see a no-op update.
            if (!range.IsEmpty)
            {
                receiver.Update(controlGroupId, range.Index, range.OldCount, range.NewCount);
            }
        }

        /// <summary>
        /// Updates the given control group after performing a single control update.
        /// </summary>
        /// <param name="receiver">The receiver to update</param>
        /// <param name="controlGroupId">The control group identifier</param>
        /// <param name="index">The index of the changed control in that group</param>
        public static void Update([NotNull] this IControlGroupUpdateReceiver receiver, Guid controlGroupId, int index)
        {
            // A single-control change is reported as one old control replaced by one new control
            // at the same index.
            receiver.Update(controlGroupId, index, 1, 1);
        }
    }
}
