/*
 * Builds Android ColorStateLists that replace a button's color with a gray while the view is
 * disabled, and with a highlight while it is focused. The extension methods apply these lists to a
 * MaterialButton's text, icon tint, stroke and background. The filled-button variants ask a
 * ColorMixer for a text color that suits the background, then map it to plain white or black.
 * Color strings passed in are parsed only when ColorCode.CanParse accepts them. Otherwise the
 * fixed defaults are used.
 */
using Android.Content.Res;
using Android.Graphics;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Presenter.Utilities;
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Branding
{
    public static class ColorStateListHelper
    {
        private static readonly Color DefaultDisabled = Color.ParseColor("#717171");
        private static readonly Color DefaultFocused = Color.ParseColor("#BF00AAE5");
        /// <summary>
        /// A ColorStateList returns the color of the first state set that matches the view, so
        /// order matters. The disabled set comes first: a negative StateEnabled means "not
        /// enabled". The empty set matches anything, so it must be last. For example, an enabled
        /// button falls through to the empty set and shows buttonColor.
        /// </summary>
        public static ColorStateList DefaultColorStateList( Color buttonColor, string disabledColor = null )
        {
            var color1 = !String.IsNullOrEmpty( disabledColor ) &&
                         Presenter.Values.ColorCode.CanParse( disabledColor )
                ? Color.ParseColor( disabledColor )
                : DefaultDisabled;

            return new ColorStateList( new[]
            {
                new[] {-global::Android.Resource.Attribute.StateEnabled},
                new int[0]
            }, new[]
            {
                (int)color1,
                (int)buttonColor
            } );
        }

        /// <summary>
        /// Focus is listed before disabled, so a view that is both focused and disabled gets the
        /// focus color. Passing null or an unparsable string for either color selects
        /// DefaultDisabled or DefaultFocused.
        /// </summary>
        public static ColorStateList FocusableColorStateList( Color buttonColor, string disabledColor = null, string focusedColor = null )
        {
            var color1 = !string.IsNullOrEmpty( disabledColor ) &&
                         Client.Presenter.Values.ColorCode.CanParse( disabledColor )
                ? Color.ParseColor( disabledColor )
                : DefaultDisabled;

            var color2 = !string.IsNullOrEmpty( focusedColor ) &&
                         Client.Presenter.Values.ColorCode.CanParse( focusedColor )
                ? Color.ParseColor( focusedColor )
                : DefaultFocused;

            return new ColorStateList( new[]
            {
                new[] {global::Android.Resource.Attribute.StateFocused},
                new[] {-global::Android.Resource.Attribute.StateEnabled},
                new int[0],
            }, new[]
            {
                (int)color2,
                (int)color1,
                (int)buttonColor,
            } );
        }
    }

    public static class MaterialButtonColorExtensions
    {
        private static readonly ColorMixer Mixer = new ColorMixer();
        /// <summary>
        /// Disabled background for filled buttons, handed to FocusableColorStateList. No focus
        /// color is passed, so the background uses DefaultFocused when focused.
        /// </summary>
        private const string ButtonDisabledColor = "#EFEFEF";

        public static void ColorTextIconButton( this MaterialButton button, Color color )
        {
            button.IconTint = ColorStateListHelper.DefaultColorStateList(color);
			button.ColorTextButton(color);
        }

        public static void ColorTextButton( this MaterialButton button, Color color )
        {
            button.SetTextColor( ColorStateListHelper.DefaultColorStateList( color ) );
		}

        public static void ColorOutlineIconButton( this MaterialButton button, Color color )
        {
            button.IconTint = ColorStateListHelper.DefaultColorStateList(color);
            button.ColorOutlineButton(color);
        }

        public static void ColorOutlineButton( this MaterialButton button, Color color )
        {
            button.StrokeColor = ColorStateListHelper.DefaultColorStateList(color);
            button.SetTextColor(ColorStateListHelper.DefaultColorStateList(color));
        }

        public static void ColorIconButton( this MaterialButton button, Color color )
        {
            // Any text color from the mixer other than ColorCode.White maps to black. The icon
            // therefore always matches the text color that ColorButton picks.
            var textColor = Mixer.CreateTextColor( color.ToColorCode() );

            button.IconTint = ColorStateListHelper.DefaultColorStateList( textColor.Equals(Presenter.Values.ColorCode.White) ? Color.White : Color.Black );
            button.ColorButton(color);
        }

        public static void ColorButton( this MaterialButton button, Color color )
        {
            var textColor = Mixer.CreateTextColor( color.ToColorCode() );
            button.SetTextColor( ColorStateListHelper.DefaultColorStateList( textColor.Equals(Presenter.Values.ColorCode.White) ? Color.White : Color.Black ) );
            // The background is the only part that gets focus and light-gray disabled states. Text
            // and icon use the darker default disabled gray.
            button.BackgroundTintList = ColorStateListHelper.FocusableColorStateList( color, ButtonDisabledColor);
        }
    }

}
