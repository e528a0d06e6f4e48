/*
 * Message text for an invalid URI.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ILinkServiceStrings
    {
        string InvalidUri { get; }
    }
}
