/*
 * Factory methods for login and device failures; each call returns a new FlowServerFailure with a
 * fixed reason, and every method except the InvalidExternalCredentials pair marks it as a user
 * error.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
	public class AuthenticationFailure : IFlowServerFailureCreator
	{
		public static FlowServerFailure EmptyFlowPassword()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.EmptyFlowPassword,
				IsUserError = true
			};
		}

		public static FlowServerFailure InvalidUserNameOrPassword()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InvalidUserNameOrPassword,
				IsUserError = true
			};
		}

		public static FlowServerFailure InvalidClientType()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.InvalidClientType,
				IsUserError = true
			};
		}

		public static FlowServerFailure DeviceNotYetApproved()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.DeviceNotYetApproved,
				IsUserError = true
			};
		}

		public static FlowServerFailure DeviceBlocked()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.DeviceBlocked,
				IsUserError = true
			};
		}

		/// <summary>
		/// The user name becomes the only entry in Arguments.
		/// </summary>
		public static FlowServerFailure AccessDenied(string user)
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.AccessDenied,
				Arguments = new List<string> { user },
				IsUserError = true
			};
		}

		/// <summary>
		/// Same as passing a null connector name, so DetailText stays null.
		/// </summary>
		public static FlowServerFailure InvalidExternalCredentials()
		{
			return InvalidExternalCredentials(null);
		}

		/// <summary>
		/// Puts the connector name in DetailText rather than Arguments, and leaves IsUserError
		/// false, unlike the other methods here.
		/// </summary>
		public static FlowServerFailure InvalidExternalCredentials(string connectorName)
		{
			return new FlowServerFailure
			{
				DetailText = connectorName,
				Reason = FlowServerFailureReason.InvalidExternalCredentials,
			};
		}

		public static FlowServerFailure NotActive()
		{
			return new FlowServerFailure
			{
				Reason = FlowServerFailureReason.UserNotActive,
				IsUserError = true
			};
		}
	}
}
