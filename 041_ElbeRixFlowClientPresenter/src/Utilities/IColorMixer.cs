using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Utilities
{
    /// <summary>
    /// Mixes colors dynamically based on given color
    /// </summary>
    public interface IColorMixer
    {
        /// <summary>
        /// Picks a text color for the given background color.
        /// </summary>
        ColorCode CreateTextColor(ColorCode background);
        ColorCode AdjustBrightness(ColorCode cc, float correctionFactor);
    }
}
