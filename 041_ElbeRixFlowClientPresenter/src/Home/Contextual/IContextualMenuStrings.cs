/*
 * Localized labels for the application contextual menu: run, resume, restart, stop and open
 * actions, package and version texts, favorite toggling, options and cancel, expandable
 * descriptions, and starting diagnostics.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Home.Contextual;

public interface IContextualMenuStrings : IStrings
{
    public string Run { get; }
    public string Resume { get; }
    public string Restart { get; }
    public string Stop { get; }
    public string Open { get; }
    public string ApplicationPackage { get; }
    public string ApplicationVersionText { get; }
    public string LatestSavedVersionText { get; }
    public string Favorize { get; }
    public string Unfavorize { get; }
    public string Options { get; }
    public string Cancel { get; }
    public string ReadMore { get; }
    public string ReadLess { get; }
    public string StartDiagnostic { get; }
}
