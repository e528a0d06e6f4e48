/*
 * Builds ColorStateLists for buttons from a base color plus optional disabled and focused color
 * strings. It falls back to fixed defaults when a string is empty or ColorCode.CanParse rejects
 * it.
 */
#nullable enable
using Android.Content.Res;
using Android.Graphics;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Branding;

public static class ColorStateListHelper
{
    private static readonly Color DefaultDisabled = Color.ParseColor("#717171");
    /// <summary>
    /// The color is in #AARRGGBB form, so the leading BF is the alpha channel, 191 of 255.
    /// </summary>
    private static readonly Color DefaultFocused = Color.ParseColor("#BF00AAE5");

    public static ColorStateList DefaultColorStateList(Color buttonColor, string? disabledColor = null)
    {
        var disabled =
            string.IsNullOrEmpty(disabledColor) || !ColorCode.CanParse(disabledColor) ? DefaultDisabled : Color.ParseColor(disabledColor);
        // Android uses the first matching state set. The negated StateEnabled matches disabled
        // views, and the empty set matches everything else, so the empty set must stay last.
        return new ColorStateList(new int[][]
        {
            new[] { -global::Android.Resource.Attribute.StateEnabled },
            new int[] { }
        }, new[]
        {
            (int) disabled,
            (int) buttonColor
        });
    }

    public static ColorStateList FocusableColorStateList(Color buttonColor, string? disabledColor = null, string? focusedColor = null)
    {
        var disabled =
            string.IsNullOrEmpty(disabledColor) || !ColorCode.CanParse(disabledColor) ? DefaultDisabled : Color.ParseColor(disabledColor);
        var focused =
            string.IsNullOrEmpty(focusedColor) || !ColorCode.CanParse(focusedColor) ? DefaultFocused : Color.ParseColor(focusedColor);
        // Focused comes before disabled, so a focused view shows the focus color even while
        // disabled.
        return new ColorStateList(new int[][]
        {
            new[] { global::Android.Resource.Attribute.StateFocused },
            new[] { -global::Android.Resource.Attribute.StateEnabled },
            new int[] { }
        }, new[]
        {
            (int)focused,
            (int)disabled,
            (int)buttonColor
        });
    }
}
