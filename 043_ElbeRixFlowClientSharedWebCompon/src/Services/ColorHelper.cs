/*
 * Picks a readable text colour for a given background colour and formats it as a CSS rgb() string.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using static ElbeRix.Flow.Client.Presenter.Utilities.IColorMixer;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class ColorHelper: IColorHelper
{
    private readonly ElbeRix.Flow.Client.Presenter.Utilities.IColorMixer _colorMixer;

    public ColorHelper(ElbeRix.Flow.Client.Presenter.Utilities.IColorMixer colorMixer)
    {
        _colorMixer = colorMixer;
    }

    public string GetContrastRgbColor(string color)
    {
        // A colour string that ColorCode.Parse cannot read falls back to white before the mixer
        // chooses the text colour, so the method always returns a colour.
        var textColor = _colorMixer.CreateTextColor(ColorCode.Parse(color)
            .Match(x => x, () => ColorCode.White));
        return $"rgb({textColor.Red}, {textColor.Green}, {textColor.Blue})";
    }
}
