/*
 * Holds a replaceable dispatch function. Before SetDispatcher is called, InvokeAsync drops the
 * action and returns a completed task.
 */
namespace Elberix.Flow.Client.Web.Forms;

public class InvokeAsyncDispatcher
{
  private Func<Action, Task>? _dispatcher;

  public void SetDispatcher(Func<Action, Task> invokeAsync)
  {
    _dispatcher = invokeAsync;
  }

  public Task InvokeAsync(Action action)
  {
    return _dispatcher?.Invoke(action) ?? Task.CompletedTask;
  }
}
