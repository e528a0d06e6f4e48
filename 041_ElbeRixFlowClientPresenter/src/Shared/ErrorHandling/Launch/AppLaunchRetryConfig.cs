/*
 * Value-equal record carrying a single launch retry flag, IgnoreExpiredIfAllowed.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

public record AppLaunchRetryConfig(bool IgnoreExpiredIfAllowed);
