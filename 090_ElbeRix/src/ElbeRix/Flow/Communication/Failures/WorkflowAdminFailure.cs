/*
 * Factory methods for workflow version administration failures, each returning a new
 * FlowServerFailure with a fixed reason. The first four mark it as a user error, two of them with
 * the user as the only argument; the rest set only the reason and leave IsUserError false.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
		public class WorkflowAdminFailure : IFlowServerFailureCreator
		{
			/// <summary>
			/// The user name goes into Arguments as its only entry.
			/// </summary>
			public static FlowServerFailure NotCommittedVersionAlreadyExist(string user)
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.NotCommittedVersionAlreadyExist,
					IsUserError = true,
					Arguments = new List<string> { user }
				};
			}

			/// <summary>
			/// Same shape as NotCommittedVersionAlreadyExist, with its own reason.
			/// </summary>
			public static FlowServerFailure UnableToWorkWithOtherUserVersion(string user)
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.UnableToWorkWithOtherUserVersion,
					IsUserError = true,
					Arguments = new List<string> { user }
				};
			}

			public static FlowServerFailure UnableToModifyCommittedVersion()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.UnableToModifyCommittedVersion,
					IsUserError = true
				};
			}

			public static FlowServerFailure UnableToWorkWithTakenVersion()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.UnableToWorkWithTakenVersion,
					IsUserError = true
				};
			}

			/// <summary>
			/// From here on IsUserError stays false and no arguments are set.
			/// </summary>
			public static FlowServerFailure EmptyVersionSource()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.EmptyVersionSource
				};
			}

			public static FlowServerFailure UnableToFindVersionSource()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.UnableToFindVersionSource
				};
			}

			public static FlowServerFailure InvalidStateForVersionSource()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.InvalidStateForVersionSource
				};
			}

			public static FlowServerFailure InvalidProcessIdSettings()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.InvalidProcessIdSettings
				};
			}

			public static FlowServerFailure InvalidProcessIdTemplate()
			{
				return new FlowServerFailure
				{
					Reason = FlowServerFailureReason.InvalidProcessIdTemplate
				};
			}

			/// <summary>
			/// Maps to the WrongApplicationPackageUnlockKey reason, whose name differs from the
			/// method's.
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
