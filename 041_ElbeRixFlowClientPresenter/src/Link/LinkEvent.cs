/*
 * Wraps an ILink with a callback. Each call to SetHandled runs that callback again, which tells
 * the event's creator that the link was handled.
 */
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Link;

public record LinkEvent
{
  private readonly Action _onHandled;

  public LinkEvent(ILink link, Action onHandled)
  {
    Link = link;
    _onHandled = onHandled;
  }

  public ILink Link { get;  }

  public void SetHandled()
  {
    _onHandled.Invoke();
  }
}
