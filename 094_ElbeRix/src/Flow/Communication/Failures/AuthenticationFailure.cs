/*
 * Builds authentication failures as FlowServerFailure objects, with one static factory per reason
 * and a new instance on every call, so changing one returned failure affects no other. All
 * factories mark the failure as a user error except InvalidExternalCredentials, which leaves
 * IsUserError false and puts the connector name in DetailText. AccessDenied is the only factory
 * that fills Arguments.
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
    /// Arguments gets a one-element list holding the user name, even when that name is null.
    /// </summary>
    public static FlowServerFailure AccessDenied(string user)
    {
      return new FlowServerFailure
      {
        Reason = FlowServerFailureReason.AccessDenied,
        Arguments = new List<string>
        {
          user
        },
        IsUserError = true
      };
    }

    /// <summary>
    /// Passes a null connector name, so DetailText stays null.
    /// </summary>
    public static FlowServerFailure InvalidExternalCredentials()
    {
      return InvalidExternalCredentials(null);
    }

    /// <summary>
    /// IsUserError is not set here, so it keeps its default of false.
    /// </summary>
    public static FlowServerFailure InvalidExternalCredentials(string connectorName)
    {
      return new FlowServerFailure
      {
        Reason = FlowServerFailureReason.InvalidExternalCredentials,
        DetailText = connectorName
      };
    }

    /// <summary>
    /// Maps to the UserNotActive reason, whose name differs from the method's.
    /// </summary>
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
