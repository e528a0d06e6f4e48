/*
 * Localized texts for the sync-work item contextual menu, inheriting IStrings. Several texts come
 * in more than one form: CopyToClipboard has a short form and a message, and SkipItem sits beside
 * SkipThisItem, SkipItemQuestion and SkipItemDescription.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

public interface ISyncWorkContextualMenuStrings : IStrings
{
    public string Skipped { get; }
    public string ShowDetails { get; }
    public string Details { get; }
    string RetrySync { get; }
    string SkipThisItem { get; }
    string SkipItem { get; }
    string SkipItemQuestion { get; }
    string SkipItemDescription { get; }
    string CopyToClipboard { get; }
    string CopyToClipboardShort { get; }
    string CopyToClipboardMessage { get; }
    string Error { get; }
    string Cancel { get; }
    string ReadMore { get; }
    string ReadLess { get; }
}
