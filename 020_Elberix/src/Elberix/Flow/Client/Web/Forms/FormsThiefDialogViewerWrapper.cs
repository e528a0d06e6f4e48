/*
 * Adapts the shared thief dialog viewer to IThiefViewer by posting ShowThief through
 * InvokeAsyncDispatcher. The task is dropped, so the caller does not wait, and nothing is shown if
 * no dispatcher has been set.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace Elberix.Flow.Client.Web.Forms;

public class FormsThiefDialogViewerWrapper : IThiefViewer
{
  private readonly ElbeRix.Flow.Client.SharedWebComponents.Services.ThiefDialogViewer _viewer;
  private readonly InvokeAsyncDispatcher _invokeAsyncDispatcher;

  public FormsThiefDialogViewerWrapper(InvokeAsyncDispatcher invokeAsyncDispatcher,
    ElbeRix.Flow.Client.SharedWebComponents.Services.ThiefDialogViewer viewer)
  {
    _invokeAsyncDispatcher = invokeAsyncDispatcher;
    _viewer = viewer;
  }

  public void ShowThief()
  {
    _invokeAsyncDispatcher.InvokeAsync(() => _viewer.ShowThief());
  }
}
