/*
 * Supplies the view's back label, error title and its two error messages. Each access reads the
 * matching property of the injected Translations afresh.
 */
using Client.Core.Execution;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

public class NavAppExecutionViewStrings(
    Translations translations)
    : INavAppExecutionViewStrings
{
    public string BackText => translations.Back;
    public string Error => translations.Error;
    public string AppContentNotFoundMessage => translations.AppContentNotFoundMessage;
    public string UnknownErrorMessage => translations.UnknownErrorMessage;
}
