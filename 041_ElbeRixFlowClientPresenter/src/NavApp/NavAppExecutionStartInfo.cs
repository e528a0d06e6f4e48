/*
 * Pairs an app title string with a banner color code.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record NavAppExecutionStartInfo(string AppTitle, ColorCode BannerColor);
