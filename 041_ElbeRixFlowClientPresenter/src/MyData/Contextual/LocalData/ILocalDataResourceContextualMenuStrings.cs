/*
 * Localized texts for the local-data resource contextual menu. Download and DownloadAgain share
 * names with the two menu item types, and ReadMore and ReadLess form a pair.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;

public interface ILocalDataResourceContextualMenuStrings : IStrings
{
    public string Error { get; }
    public string Expired { get; }
    public string Expires { get; }
    public string Download { get; }
    public string DownloadAgain { get; }
    public string ReadMore { get; }
    public string ReadLess { get; }
    public string DownloadRequired { get; }
    string Options { get; }
    string Close { get; }
}
