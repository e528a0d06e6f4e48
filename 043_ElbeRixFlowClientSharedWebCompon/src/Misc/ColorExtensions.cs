/*
 * Formats a ColorCode as "#RRGGBB"; for example, 255, 0, 16 gives "#FF0010".
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

public static class ColorExtensions
{
    public static string ToWebColor(this ColorCode colorCode)
    {
        return $"#{colorCode.Red:X2}{colorCode.Green:X2}{colorCode.Blue:X2}";
    }
}
