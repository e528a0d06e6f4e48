/*
 * Bundles the banner, button and header colors with the logo source for one branding. The values
 * are set once in the constructor.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    /// <summary>
    /// TBitmap is the platform's image type; it is passed through unchanged to LogoSource.
    /// </summary>
    public class BrandingInfo<TBitmap>
    {
        public BrandingInfo(ColorCode bannerColor, ColorCode buttonColor, ColorCode headerColor, ILogoSource<TBitmap> logoSource)
        {
            BannerColor = bannerColor;
            ButtonColor = buttonColor;
            HeaderColor = headerColor;
            LogoSource = logoSource;
        }

        public ColorCode BannerColor { get; }
        public ColorCode ButtonColor { get; }
        public ColorCode HeaderColor { get; }
        public ILogoSource<TBitmap> LogoSource { get; }
    }
}
