/*
 * Names the single cache key for the logo.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public static class LogoConst
    {
        /// <summary>
        /// Both CachingLogoSource.Get and ClearCache use this key, so they must match.
        /// </summary>
        public static string LogoCacheKey => "$logo";
    }
}
