/*
 * Extension methods that apply one brand color to parts of a MaterialButton through
 * ColorStateListHelper, so each part changes to a disabled color when the button is disabled. Icon
 * variants set the icon tint and then call the matching plain variant. For filled buttons,
 * ColorMixer picks black or white text and icons for the background color, and the background also
 * gets a focus state.
 */
using Android.Graphics;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Branding;

public static class MaterialButtonColorExtensions
{
    private static readonly ColorMixer Mixer = new ColorMixer();

    /// <summary>
    /// Disabled background for filled buttons; text, icon and outline states use the helper's
    /// default disabled color.
    /// </summary>
    private const string ButtonDisabledColor = "#EFEFEF";

    public static void ColorTextIconButton(this MaterialButton button, Color color)
    {
        button.IconTint = ColorStateListHelper.DefaultColorStateList(color);
        button.ColorTextButton(color);
    }

    public static void ColorTextButton(this MaterialButton button, Color color)
    {
        button.SetTextColor(ColorStateListHelper.DefaultColorStateList(color));
    }

    public static void ColorOutlineIconButton(this MaterialButton button, Color color)
    {
        button.IconTint = ColorStateListHelper.DefaultColorStateList(color);
        button.ColorOutlineButton(color);
    }

    public static void ColorOutlineButton(this MaterialButton button, Color color)
    {
        button.StrokeColor = ColorStateListHelper.DefaultColorStateList(color);
        button.SetTextColor(ColorStateListHelper.DefaultColorStateList(color));
    }

    public static void ColorIconButton(this MaterialButton button, Color color)
    {
        var textColor = Mixer.CreateTextColor(color.ToColorCode());
        // Any value ColorMixer returns other than white maps to black.
        button.IconTint = ColorStateListHelper.DefaultColorStateList(textColor.Equals(ColorCode.White) ? Color.White : Color.Black);
        button.ColorButton(color);
    }

    public static void ColorButton(this MaterialButton button, Color color)
    {
        var textColor = Mixer.CreateTextColor(color.ToColorCode());
        button.SetTextColor(ColorStateListHelper.DefaultColorStateList(textColor.Equals(ColorCode.White) ? Color.White : Color.Black));
        button.BackgroundTintList = ColorStateListHelper.FocusableColorStateList(color, ButtonDisabledColor);
    }
}
