/*
 * Supplies the texts of the sync work contextual menu. Each property reads the injected
 * Translations on every access.
 */
using ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class SyncWorkContextualMenuStrings : ISyncWorkContextualMenuStrings
{
    private readonly Translations _translations;

    public SyncWorkContextualMenuStrings(Translations translations)
    {
        _translations = translations;
    }
    
    public string Skipped => _translations.Skipped;

    public string ShowDetails => _translations.ShowDetails;
    public string Details => _translations.Details;
    public string RetrySync => _translations.RetrySync;
    public string SkipThisItem => _translations.SkipThisItem;
    public string SkipItem => _translations.SkipItem;
    public string SkipItemQuestion => _translations.SkipItemQuestion;
    /// <summary>
    /// The key differs from the property name, SkipItemDescription reads
    /// SkipItemQuestionDescription.
    /// </summary>
    public string SkipItemDescription => _translations.SkipItemQuestionDescription;
    /// <summary>
    /// The names cross over: CopyToClipboard reads the longer error-message text, while
    /// CopyToClipboardShort reads the CopyToClipboard translation.
    /// </summary>
    public string CopyToClipboard => _translations.CopyErrorMessageToClipboard;
    public string CopyToClipboardShort => _translations.CopyToClipboard;
    public string CopyToClipboardMessage => _translations.CopyErrorMessageToClipboardMessage;
    public string Error => _translations.Error;
    public string Cancel => _translations.Cancel;
    public string ReadMore => _translations.ReadMore;
    public string ReadLess => _translations.ReadLess;
}
