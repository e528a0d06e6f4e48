/*
 * Turns a style name into colors from the app's resources and applies them to backgrounds, color
 * strips and checkboxes. Most methods upper-case the name and switch over the same color names,
 * using darker resources for strips and selected states and lighter ones for fills, with a
 * fallback color for anything else. The TryGet methods still set a fallback color when they return
 * false. Two methods defer to ColorConverter instead. Except through StyleCell and StyleRow, whose
 * helpers check for null first, a null style throws on ToUpper.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    static class StyleHelper
    {
        /// <summary>
        /// Only IsSupportedStyle reads this list; the switches below spell out their own cases.
        /// </summary>
        private static readonly string[] STYLES = {"RED", "BLUE", "YELLOW", "GREEN", "PURPLE", "GRAY"};

        public static bool IsSupportedStyle(string style)
        {
            // The match ignores case because the input is upper-cased before lookup; "green" and
            // "Green" both pass.
            return STYLES.Contains(style.ToUpper());
        }

        public static void StyleCell(string style, LinearLayout cell, TextView colorStrip)
        {
            // setDefault is false here, so an unrecognised style leaves the cell's current colors
            // alone, while a null style still sets the gray strip and blue picker fill.
            StyleItem(style, cell, colorStrip, false);
        }

        public static void StyleRow(string style, LinearLayout itemView, TextView checkBoxView)
        {
            // Uses the default setDefault of true, so an unrecognised style resets the row to the
            // blue strip and blue picker fill.
            StyleListSelectionItem(style, itemView, checkBoxView);
        }

        /// <summary>
        /// The result is always true; the color comes from ColorConverter.GetCalendarColor and is
        /// copied channel by channel into an Android color.
        /// </summary>
        public static bool TryGetColorFromStyle(this string style, global::Android.Views.View view, out Color color)
        {
            var calendarColor = ColorConverter.GetCalendarColor(style);
            color = new Color(calendarColor.R, calendarColor.G, calendarColor.B, calendarColor.A);
            return true;
        }

        /// <summary>
        /// The selection and lightness flags are passed straight to ColorConverter.GetColor, which
        /// picks the shade.
        /// </summary>
        public static Color GetGridColorStyle(string colorString, bool isSelected, bool useLightColor, bool useUltraLightColor)
        {
            var color = ColorConverter.GetColor(isSelected, colorString, useLightColor, useUltraLightColor);
            return new Color(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Selected grid cells use the dark resources. GRAY is the one case that uses the built-in
        /// Color.Gray instead of a resource. An unknown style yields flowGray50 but returns false.
        /// </summary>
        public static bool TryGetGridSelectedColorFromStyle(this string style, View view, out Color color)
        {
            switch(style.ToUpper())
            {
                case "GREEN": 
                    color = view.Resources.GetColor(Resource.Color.FlowGreenDark);
                    return true;
                case "PURPLE":
                    color = view.Resources.GetColor(Resource.Color.FlowPurpleDark);
                    return true;
                case "BLUE":
                    color = view.Resources.GetColor(Resource.Color.FlowBlueDark);
                    return true;
                case "RED":
					color = view.Resources.GetColor(Resource.Color.FlowRedDark);
					return true;
                case "YELLOW":
                    color = view.Resources.GetColor(Resource.Color.FlowYellowDark);
                    return true;
                case "GRAY":
                    color = Color.Gray;
                    return true;
                default:
                    color = view.Resources.GetColor(Resource.Color.flowGray50);
                    return false;
            }
        }

        /// <summary>
        /// Unselected grid cells use the lighter resources. Here GRAY maps to flowGray50 and
        /// returns true, and an unknown style yields white with false.
        /// </summary>
        public static bool TryGetGridColorFromStyle(this string style, View view, out Color color)
        {
            switch (style.ToUpper())
            {
                case "GREEN":
                    color = view.Resources.GetColor(Resource.Color.FlowGreen);
                    return true;
                case "PURPLE":
                    color = view.Resources.GetColor(Resource.Color.FlowPurple);
                    return true;
                case "BLUE":
                    color = view.Resources.GetColor(Resource.Color.FlowBlue);
                    return true;
                case "RED":
					color = view.Resources.GetColor(Resource.Color.FlowRed);
					return true;
                case "YELLOW":
                    color = view.Resources.GetColor(Resource.Color.FlowYellow);
                    return true;
				case "GRAY":
					color = view.Resources.GetColor(Resource.Color.flowGray50);
                    return true;
                default:
                    color = Color.White;
                    return false;
            }
        }

        /// <summary>
        /// Same light mapping as TryGetGridColorFromStyle, except that an unknown style falls back
        /// to the translucent flowGray50Alpha87 rather than white.
        /// </summary>
        public static void StyleViewLighterBackground(string style, View view)
        {
            switch (style.ToUpper())
            {
                case "GREEN":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowGreen));
                    break;
                case "PURPLE":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowPurple));
                    break;
                case "BLUE":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowBlue));
                    break;
                case "RED":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowRed));
                    break;
                case "YELLOW":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowYellow));
                    break;
                case "GRAY":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.flowGray50));
                    break;
                default:
					view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.flowGray50Alpha87));
					break;
            }
        }

        /// <summary>
        /// Dark counterpart of StyleViewLighterBackground; GRAY uses FlowGray, and unknown styles
        /// share the same translucent gray fallback.
        /// </summary>
        public static void StyleViewBackground(string style, View view)
        {
            switch (style.ToUpper())
            {
                case "GREEN":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowGreenDark));
                    break;
                case "PURPLE":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowPurpleDark));
                    break;
                case "BLUE":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowBlueDark));
                    break;
                case "RED":
					view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowRedDark));
                    break;
                case "YELLOW":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowYellowDark));
                    break;
                case "GRAY":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.FlowGray));
                    break;
                default:
					view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.flowGray50Alpha87));
					break;
            }
        }

        public static void StyleCustomBackground(string style, LinearLayout container)
        {
            // The container's background has to be a GradientDrawable, so its shape and corners
            // survive and only the fill changes. Any other drawable type makes the cast throw.
            var bg = (GradientDrawable)container.Background;
            switch (style.ToUpper())
            {
                case "GREEN":
                    bg.SetColor(container.Resources.GetColor(Resource.Color.FlowGreenDark));
                    break;
                case "PURPLE":
                    bg.SetColor(container.Resources.GetColor(Resource.Color.FlowPurpleDark));
                    break;
                case "BLUE":
                    bg.SetColor(container.Resources.GetColor(Resource.Color.FlowBlueDark));
                    break;
                case "RED":
                    bg.SetColor(container.Resources.GetColor(Resource.Color.FlowRedDark));
                    break;
                case "YELLOW":
                    bg.SetColor(container.Resources.GetColor(Resource.Color.FlowYellowDark));
                    break;
                // No GRAY case exists here, so "GRAY" falls through to FlowBlue50 like any unknown
                // style.
                default:
                    bg.SetColor(container.Resources.GetColor(Resource.Color.FlowBlue50));
                    break;
            }

        }

        /// <summary>
        /// Colors a selectable list row: the checkbox strip gets the dark shade and the row the
        /// light shade. GRAY is not a case, so it takes the default branch. The default differs
        /// from StyleItem only in its FlowBlue50 strip.
        /// </summary>
        private static void StyleListSelectionItem(string style, LinearLayout itemView, TextView checkBoxView, bool setDefault = true)
        {
            // A null style gets the neutral look before ToUpper could throw.
            if (null == style)
            {
                checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.flowGray50));
                itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowBluePicker)); ;
                return;
            }

            switch (style.ToUpper())
            {
                case "GREEN":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowGreenDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowGreen)); ;
                    break;
                case "PURPLE":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowPurpleDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowPurple)); ;
                    break;
                case "BLUE":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowBlueDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowBlue)); ;
                    break;
                case "RED":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowRedDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowRed));
                    break;
                case "YELLOW":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowYellowDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowYellow));
                    break;
                default:
                    // With setDefault false an unknown style changes nothing, and the views keep
                    // whatever colors they already had.
                    if (setDefault)
                    {
                        checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowBlue50));
                        itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowBluePicker));
                    }
                    break;
            }

        }

        /// <summary>
        /// Same dark-strip and light-fill mapping as StyleListSelectionItem, but its default strip
        /// is flowGray50, matching the null case.
        /// </summary>
        private static void StyleItem(string style, LinearLayout itemView, TextView checkBoxView, bool setDefault = true)
        {
            if (null == style)
            {
                checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.flowGray50));
                itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowBluePicker)); ;
                return;
            }

            switch (style.ToUpper())
            {
                case "GREEN":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowGreenDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowGreen)); ;
                    break;
                case "PURPLE":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowPurpleDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowPurple)); ;
                    break;
                case "BLUE":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowBlueDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowBlue)); ;
                    break;
                case "RED":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowRedDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowRed));
                    break;
                case "YELLOW":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.FlowYellowDark));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowYellow));
                    break;
                default:
                    if (setDefault)
                    {
                        checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.flowGray50));
                        itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.FlowBluePicker));
                    }
                    break;
            }
        }
    }
}
