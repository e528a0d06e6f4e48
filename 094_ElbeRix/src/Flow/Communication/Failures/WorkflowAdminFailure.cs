/*
 * Builds FlowServerFailure values for workflow version administration errors, using static
 * factories in the same way as ServerFailure. The four version-ownership failures set IsUserError
 * to true, and two of them carry the user argument as the single entry in Arguments. The
 * version-source, process-id and package-key failures set only Reason.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>
    /// Все варианты ошибок на сервере
    /// </summary>
    public class WorkflowAdminFailure : IFlowServerFailureCreator
    {
        public WorkflowAdminFailure()
        {
        }

        /// <summary>
        /// The user argument becomes the only entry of Arguments. UnableToWorkWithOtherUserVersion
        /// below has the same shape.
        /// </summary>
        public static FlowServerFailure NotCommittedVersionAlreadyExist(String user)
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.NotCommittedVersionAlreadyExist,
                IsUserError = true, Arguments = new List<string> {user}};
        }

        public static FlowServerFailure UnableToWorkWithOtherUserVersion(String user)
        {
            return new FlowServerFailure
            {
                Reason = FlowServerFailureReason.UnableToWorkWithOtherUserVersion,
                IsUserError = true, Arguments = new List<string> {user}
            };
        }

        /// <summary>
        /// This factory and UnableToWorkWithTakenVersion set IsUserError to true but pass no user
        /// name.
        /// </summary>
        public static FlowServerFailure UnableToModifyCommittedVersion()
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.UnableToModifyCommittedVersion, IsUserError = true};
        }

        public static FlowServerFailure UnableToWorkWithTakenVersion()
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.UnableToWorkWithTakenVersion, IsUserError = true};
        }

        /// <summary>
        /// The three version-source failures set only Reason, so they carry no text naming the
        /// source.
        /// </summary>
        public static FlowServerFailure EmptyVersionSource()
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.EmptyVersionSource};
        }

        public static FlowServerFailure UnableToFindVersionSource()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.UnableToFindVersionSource };
        }

        public static FlowServerFailure InvalidStateForVersionSource()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.InvalidStateForVersionSource };
        }

        public static FlowServerFailure InvalidProcessIdSettings()
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.InvalidProcessIdSettings};
        }

        public static FlowServerFailure InvalidProcessIdTemplate()
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.InvalidProcessIdTemplate};
        }

        /// <summary>
        /// The method name differs from the reason it sets (WrongApplicationPackageUnlockKey), so
        /// searching by one name will not find the other.
        /// </summary>
        public static FlowServerFailure WrongApplicationPackageKey()
        {
            return new FlowServerFailure
            {
                Reason = FlowServerFailureReason.WrongApplicationPackageUnlockKey
            };
        }
    }
}
