/*
 * Builds branding theme failures with one static factory per reason; each returns a new
 * FlowServerFailure flagged as a user error, with no arguments or detail text.
 */
namespace ElbeRix.Flow.Communication.Failures
{
  public class BrandingFailure : IFlowServerFailureCreator
  {
    public static FlowServerFailure UnableToDeleteDefaultTheme()
    {
      return new FlowServerFailure
      {
        Reason = FlowServerFailureReason.UnableToDeleteDefaultTheme,
        IsUserError = true
      };
    }

    public static FlowServerFailure UnableToDeleteActiveTheme()
    {
      return new FlowServerFailure
      {
        Reason = FlowServerFailureReason.UnableToDeleteActiveTheme,
        IsUserError = true
      };
    }

    /// <summary>
    /// A new object on each call means a caller that edits the returned failure does not alter
    /// later ones.
    /// </summary>
    public static FlowServerFailure UnableToChangeDefaultTheme()
    {
      return new FlowServerFailure
      {
        Reason = FlowServerFailureReason.UnableToChangeDefaultTheme,
        IsUserError = true
      };
    }

    public static FlowServerFailure UnableToActivateTheme()
    {
      return new FlowServerFailure
      {
        Reason = FlowServerFailureReason.UnableToActivateTheme,
        IsUserError = true
      };
    }
  }
}
