/*
 * Factory methods for general server failures such as crashes, unavailability, access, sittings,
 * licences, executions, application packages, workflows and lookups. Each call builds a new
 * FlowServerFailure with one fixed reason. Some methods also put caller text into DetailText or a
 * single Arguments entry, and only some mark the failure as a user error, so IsUserError stays
 * false unless a method sets it.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.Failures
{
	public class ServerFailure : IFlowServerFailureCreator
	{
		/// <summary>
		/// The message goes to DetailText and IsUserError stays false; the two-argument overload
		/// lets the caller choose the flag.
		/// </summary>
		public static FlowServerFailure ServerCrush(string exceptionMessage)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ServerCrush,
				DetailText = exceptionMessage
			};
		}

		public static FlowServerFailure ServerCrush(string exceptionMessage, bool isUserError)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ServerCrush,
				DetailText = exceptionMessage,
				IsUserError = isUserError
			};
		}

		/// <summary>
		/// The reason text goes to DetailText.
		/// </summary>
		public static FlowServerFailure ServerUnavailable(string unavaiableReason)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ServerUnavailable,
				DetailText = unavaiableReason
			};
		}

		/// <summary>
		/// Splits its inputs: connectorInfo becomes the only Arguments entry and connectorError
		/// goes to DetailText, so swapping the two arguments changes what each field holds.
		/// </summary>
		public static FlowServerFailure ConnectorFailure(string connectorInfo, string connectorError)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ConnectorError,
				DetailText = connectorError,
				Arguments = new List<string> { connectorInfo }
			};
		}

		/// <summary>
		/// Same shape as AuthenticationFailure.AccessDenied: a user error with the user as its only
		/// argument.
		/// </summary>
		public static FlowServerFailure AccessDenied(string user)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.AccessDenied,
				IsUserError = true,
				Arguments = new List<string> { user }
			};
		}

		
		/// <summary>
		/// The login becomes the only argument, under a separate reason for denials caused by
		/// network restrictions.
		/// </summary>
		public static FlowServerFailure AccessDeniedDueToNetworkRestrictions(string login)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.AccessDeniedDueToNetworkRestrictions,
				IsUserError = true,
				Arguments = new List<string> { login }
			};
		}
		

		/// <summary>
		/// Marked as a user error, while the NoFoldersExistInDatabase failure that follows is not.
		/// </summary>
		public static FlowServerFailure InvalidSittingFailure()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InvalidSitting,
				IsUserError = true
			};
		}

		public static FlowServerFailure NoFoldersExistInDatabase()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.NoFoldersExistInDatabase,
			};
		}

		public static FlowServerFailure InactiveSittingFailure()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InactiveSitting,
				IsUserError = true
			};
		}

		/// <summary>
		/// Marked as a user error, with no argument stating the limit.
		/// </summary>
		public static FlowServerFailure ConcurrentSessionLimitReached()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ConcurrentSessionLimitReached,
				IsUserError = true
			};
		}

		/// <summary>
		/// The licence error text goes into DetailText; not marked as a user error.
		/// </summary>
		public static FlowServerFailure InvalidServerLicense(string licenseError)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InvalidServerLicense,
				DetailText = licenseError
			};
		}

		/// <summary>
		/// Marked as a user error, while ExecutionAlreadyFinished is not, so the two differ in
		/// IsUserError.
		/// </summary>
		public static FlowServerFailure ExecutionAlreadyPickedUp()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ExecutionAlreadyPickedUp,
				IsUserError = true
			};
		}

		/// <summary>
		/// From here on each factory sets only Reason, apart from the four that take a detail
		/// string; IsUserError stays false for all of them.
		/// </summary>
		public static FlowServerFailure ExecutionAlreadyFinished()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ExecutionAlreadyFinished
			};
		}

		public static FlowServerFailure NotReadyToJoin()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.NotReadyToJoin
			};
		}

		public static FlowServerFailure UnableToSaveDataModifiedBySomeoneElse()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse
			};
		}

		public static FlowServerFailure InvalidAuthenticatorToken()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InvalidAuthenticatorToken
			};
		}

		public static FlowServerFailure ApplicationPackageAlreadyDeleted()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ApplicationPackageAlreadyDeleted
			};
		}

		public static FlowServerFailure ApplicationPackageFolderAlreadyDeleted()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ApplicationPackageFolderAlreadyDeleted
			};
		}

		public static FlowServerFailure NoApplicationPackagesExist()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.NoApplicationPackagesExist
			};
		}

		public static FlowServerFailure NoApplicationPackageForFolderIdentifier()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.NoApplicationPackageForFolderIdentifier
			};
		}

		public static FlowServerFailure WorkflowDoesntExist()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.WorkflowDoesntExist
			};
		}

		public static FlowServerFailure ApplicationPackageDoesNotExist()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ApplicationPackageDoesNotExist
			};
		}

		public static FlowServerFailure UnpublishedWorkflows()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.UnpublishedWorkflows
			};
		}

		public static FlowServerFailure ApplicationPackageFolderIsLocked()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ApplicationPackageFolderIsLocked
			};
		}

		public static FlowServerFailure InvalidCommonSecret()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InvalidCommonSecret
			};
		}

		public static FlowServerFailure AccountLockedOut()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.AccountLockedOut
			};
		}

		/// <summary>
		/// This and the next three factories put their detail string in DetailText and leave
		/// Arguments null.
		/// </summary>
		public static FlowServerFailure ExternalExchangeFailure(string detail)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ExternalExchangeFailure,
				DetailText = detail
			};
		}

		public static FlowServerFailure ConnectorExternalAuthenticationFailure(string detail)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ConnectorExternalAuthenticationFailure,
				DetailText = detail,
			};
		}

		public static FlowServerFailure ProcessNotFoundFailure(string detail)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.ProcessNotFound,
				DetailText = detail,
			};
		}

		public static FlowServerFailure FileNotFoundFailure(string detail)
		{
			return new FlowServerFailure
			{
			    Reason = FlowServerFailureReason.FileNotFound,
			    DetailText = detail
			};
		}

		/// <summary>
		/// Reason only, with no detail text or arguments.
		/// </summary>
		public static FlowServerFailure BasicAuthenticationRequired()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.BasicAuthenticationRequired,
			};
		}
	}
	
}
