/*
 * Defines an empty abstract base and two failure kinds: a client failure with a reason and detail
 * text, and a server failure that adds arguments and a user-error flag.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
  public abstract class FlowFailure
  {
  }

  public class FlowClientFailure : FlowFailure
  {
    public FlowClientFailureReason Reason { get; set; }
    public string DetailText { get; set; }
  }

  public class FlowServerFailure : FlowFailure
  {
    public List<string> Arguments { get; set; }
    public FlowServerFailureReason Reason { get; set; }
    public bool IsUserError { get; set; }
    public string DetailText { get; set; }
  }
}
