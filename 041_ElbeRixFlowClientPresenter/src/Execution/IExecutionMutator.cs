/*
 * Write-side contract of a workflow execution: moving forward or back, reloading, pausing,
 * quitting, and starting or stopping triggers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IExecutionMutator<TResult>
    {
        /// <summary>
        /// Progress messages, checkpoints, and pinned steps being added or removed are reported
        /// through the four callbacks rather than through the returned result.
        /// </summary>
        Task<TResult> MoveForward(
            Action<IMaybe<string>> onProgressMessage,
            Action<string, string> onCheckpoint,
            Action<IPinnedStepQuerist> onPinnedStepAdded,
            Action<IEnumerable<PinnedStepId>> onPinnedStepRemoved);

        Task QuitAll();
        Task QuitLocal();
        Task Pause();
        Task<IReadOnlyCollection<PinnedStepId>> MoveBack();
        Task<TResult> Reload();

        void StartTriggers(
            IPublisher refreshScreen,
            Action<string> onFailure,
            Func<Task<bool>> preCheck);

        /// <summary>
        /// Pairs with StartTriggers and takes no arguments.
        /// </summary>
        void StopTriggers();
    }
}
