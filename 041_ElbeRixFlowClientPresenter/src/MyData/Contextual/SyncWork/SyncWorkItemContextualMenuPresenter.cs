/*
 * Presents the contextual menu for one sync work item. The constructor wraps the handlers as
 * presenter actions, and OnInitialize posts the item and its options to the view. Retry and copy
 * requests go straight to the sync work content presenter. Skip first shows a question dialog and
 * forwards only from a dialog callback. Which options appear depends on whether the item's sync
 * failed.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

public class SyncWorkItemContextualMenuPresenter : PagePresenter<ISyncWorkItemContextualMenuView>,
  ISyncWorkItemContextualMenuPresenter
{
  private readonly ISyncWorkContentViewPresenter _syncWorkContentViewPresenter;
  private readonly ITranslatedStringsResolver _translatedStringsResolver;
  private readonly SyncWorkItem _syncWorkItem;
  private readonly IDialogViewer _dialogViewer;

  public SyncWorkItemContextualMenuPresenter(
    ISyncWorkContentViewPresenter syncWorkContentViewPresenter,
    ITranslatedStringsResolver translatedStringsResolver,
    SyncWorkItem syncWorkItem,
    IUIThreadRunner uiThreadRunner,
    IDialogViewer dialogViewer,
    PresenterActionFactory presenterActionFactory) : base(uiThreadRunner, presenterActionFactory)
  {
    _syncWorkContentViewPresenter = syncWorkContentViewPresenter;
    _translatedStringsResolver = translatedStringsResolver;
    _syncWorkItem = syncWorkItem;
    _dialogViewer = dialogViewer;
    OnInitialize = CreateAction(Initialize);
    OnSkipItem = CreateAction<SyncWorkItem>(SkipItem);
    OnRetryItem = CreateAction<SyncWorkItem>(RetryItem);
    OnCopyErrorMessage = CreateAction<SyncWorkItem>(CopyErrorMessage);
  }

  public IPresenterAction OnInitialize { get; }
  public IPresenterAction<SyncWorkItem> OnSkipItem { get; }
  public IPresenterAction<SyncWorkItem> OnRetryItem { get; }
  public IPresenterAction<SyncWorkItem> OnCopyErrorMessage { get; }
  
  private void Initialize()
  {
    View.Post(view => view.Initialize(_syncWorkItem, CreateMenuOptions(_syncWorkItem)));
  }

  private void SkipItem(SyncWorkItem item)
  {
    var syncWorkContextualMenuStrings = _translatedStringsResolver.Resolve<ISyncWorkContextualMenuStrings>();
    // The skip reaches OnSkipWorkItem only when the dialog invokes the lambda, and the other
    // callback does nothing. Because of the null-conditional, no action starts when the content
    // presenter is null.
    _dialogViewer.ShowQuestionDialog(syncWorkContextualMenuStrings.SkipItemQuestion,
      syncWorkContextualMenuStrings.SkipItemDescription, false, syncWorkContextualMenuStrings.Cancel,
      syncWorkContextualMenuStrings.SkipItem, Fun.Nop,
      () => { _syncWorkContentViewPresenter?.OnSkipWorkItem.Start(item); }, true);
  }

  private void RetryItem(SyncWorkItem item)
  {
    // This is forwarded without any confirmation, unlike skipping.
    _syncWorkContentViewPresenter?.OnRetrySync.Start(item);
  }

  private void CopyErrorMessage(SyncWorkItem item)
  {
    _syncWorkContentViewPresenter?.OnCopyErrorMessage.Start(item);
  }

  private List<SyncWorkContextualMenuItem> CreateMenuOptions(SyncWorkItem syncWorkItem)
  {
    var menuOptions = new List<SyncWorkContextualMenuItem>();
    var syncWorkContextualMenuStrings = _translatedStringsResolver.Resolve<ISyncWorkContextualMenuStrings>();
    
    // Retry and Skip are offered only for SyncFailed items. A failed item gets Retry, Skip and
    // then Copy, while any other status gets Copy alone.
    if (syncWorkItem.Status == SyncStatus.SyncFailed)
    {
      menuOptions.Add(new SyncWorkContextualMenuItem(SyncWorkContextualMenuItemType.Retry,
        syncWorkContextualMenuStrings.RetrySync));
      menuOptions.Add(new SyncWorkContextualMenuItem(SyncWorkContextualMenuItemType.Skip,
        syncWorkContextualMenuStrings.SkipItem));
    }
    // Copy to clipboard is added for every status, always last.
    menuOptions.Add(new SyncWorkContextualMenuItem(SyncWorkContextualMenuItemType.CopyToClipboard,
      syncWorkContextualMenuStrings.CopyToClipboard));
    return menuOptions;
  }
}
