/*
 * Localized texts for the NavApp execution view, including a back label and messages for missing
 * app content and unknown errors.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public interface INavAppExecutionViewStrings : IStrings
{
    string BackText { get; }
    string Error { get; }
    string AppContentNotFoundMessage { get; }
    string UnknownErrorMessage { get; }
}
