/*
 * Page contract that an execution presenter drives. Initialize sets up the whole page once.
 * UpdateStep swaps the current step and refreshes the capability flags. Separate methods add or
 * remove pinned steps, show checkpoints or BLE feedback, and move to other views.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IExecutionView
    {
        /// <summary>
        /// step is optional and holds either a user-step or a join-step presenter; activePinnedStep
        /// is also optional.
        /// </summary>
        void Initialize(
            IBleStatusBarPresenter bleStatusBarPresenter,
            ITransitionPresenter transitionPresenter,
            IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step,
            List<PinnedStepItem> pinnedSteps,
            IMaybe<PinnedStepId> activePinnedStep,
            ColorCode bannerColor,
            string workflowName,
            UserType userType,
            RunMode runMode,
            bool canPause,
            bool canGoBack,
            bool canQuit,
            bool canReload,
            bool canScan,
            IPinnedStepMemory pinnedStepMemory,
            bool useAnimations,
            bool isSubWorkflow,
            bool hasBleIntention);

        /// <summary>
        /// Takes the same capability flags as Initialize, plus the movement that produced the new
        /// step.
        /// </summary>
        void UpdateStep(
            IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step,
            bool canPause,
            bool canGoBack,
            bool canQuit,
            bool canReload,
            bool canScan,
            bool hasBleIntention,
            ExecutionMovement movement);

        /// <summary>
        /// Pinned steps are added as full items but removed by id only.
        /// </summary>
        void AddPinnedSteps(IReadOnlyList<PinnedStepItem> pinnedSteps);
        void RemovePinnedSteps(IReadOnlyCollection<PinnedStepId> pinnedStepIds);
        void PinnedStepDisplayModeChanged(IPinnedStepMemory pinnedStepMemory);
        void ShowCheckpoint(string title, string text);
        /// <summary>
        /// inboxId is optional, while the workflow identity is always given.
        /// </summary>
        void TransitionToHomeView(IMaybe<Guid> inboxId, Guid workflowIdentity);
        void TransitionToPreviousView();
        void TransitionToExecutionDoneView();
        void TransitionToGridFullscreenView(GridInstanceId gridInstanceId);
        void TransitionToGridRowView(GridInstanceId gridInstanceId, GridRowId gridRowId);
        void TransitionToListSelectionListView(ListSelectionInstanceId instanceId);
        void TransitionToExecutionView(Guid jobId);
        void TransitionToErrandListView(Guid errandListId);
        void TransitionToLinkedWorkflowExecutionView(Guid jobId);
        void TransitionToSignatureView(SignatureInstanceId instanceId);
        /// <summary>
        /// One overload targets a camera control instance; the other targets a file instance given
        /// by GUID together with its extension type.
        /// </summary>
        void TransitionToAnnotationView(CameraInstanceId instanceId);
        void TransitionToAnnotationView(Guid instanceId, FileExtensionType fileExtensionType);
        void ShowBleDevicePicker();
        void ShowBleDataError(string message);
    }
}
