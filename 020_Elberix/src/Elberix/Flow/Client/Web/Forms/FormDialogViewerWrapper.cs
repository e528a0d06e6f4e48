/*
 * Adapts the shared web dialog viewer to IDialogViewer by posting each call through
 * InvokeAsyncDispatcher, passing every argument through unchanged. The returned task is discarded,
 * so callers neither wait nor see errors. If no dispatcher has been set, no dialog is shown.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace Elberix.Flow.Client.Web.Forms;

public class FormDialogViewerWrapper : IDialogViewer
{
  private readonly ElbeRix.Flow.Client.SharedWebComponents.DialogViewer _viewer;
  private readonly InvokeAsyncDispatcher _invokeAsyncDispatcher;

  public FormDialogViewerWrapper(InvokeAsyncDispatcher invokeAsyncDispatcher,
    ElbeRix.Flow.Client.SharedWebComponents.DialogViewer viewer)
  {
    _invokeAsyncDispatcher = invokeAsyncDispatcher;
    _viewer = viewer;
  }

  public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation)
  {
    _invokeAsyncDispatcher.InvokeAsync(() => _viewer.ShowMessageDialog(message, detailText, continuation));
  }

  public void ShowQuestionDialog(string title, string message, bool cancelable, string positiveText, string negativeText,
    Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true)
  {
    _invokeAsyncDispatcher.InvokeAsync(() => _viewer.ShowQuestionDialog(
      title, message, cancelable, positiveText, negativeText, onPositiveAction, onNegativeAction, setCancelAction)
    );
  }
}
