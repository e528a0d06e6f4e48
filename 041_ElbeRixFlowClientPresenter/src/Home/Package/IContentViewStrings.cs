/*
 * Localized labels for the content view: paused, back, and the maximum count of inbox items.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public interface IContentViewStrings : IStrings
{
    public string Paused { get; }

    public string Back { get; }
    
    public string NbrOfInboxItemsMaxCount { get; }
}
