/*
 * Kinds of entries that the local-data resource contextual menu can offer.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;

public enum LocalDataResourceContextualMenuItemType
{
    Download,
    DownloadAgain,
}
