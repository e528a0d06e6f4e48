/*
 * Maps a color style name, matched case-insensitively through ToUpper, onto Android backgrounds
 * and button drawables for five known styles. StyleCell and StyleRow both route into StyleItem,
 * which paints two views, a container and a strip or check box, with matching color resources. The
 * two differ only in whether an unrecognised name resets the pair to default colors.
 * IsSupportedStyle checks a name against the same five names the switches handle, and
 * ButtonStyleDrawable and StyleViewBackground each style a single view. Every public method
 * upper-cases the style, so a null style throws in all of them except the two that go through
 * StyleItem.
 */
using Android.Graphics;
using Android.Widget;
using System;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    static class StyleHelper
    {
        /// <summary>
        /// Upper-case names; IsSupportedStyle upper-cases its input before the lookup, so "red" and
        /// "Red" both match "RED".
        /// </summary>
        static string[] STYLES = new string[] { "RED", "BLUE", "YELLOW", "GREEN", "PURPLE" };

        public static bool IsSupportedStyle(string style)
        {
            return STYLES.Contains(style.ToUpper());
        }

        /// <summary>
        /// Passes setDefault false: a cell with an unknown style such as "ORANGE" keeps whatever
        /// colors it already had, while a null style still gets the defaults.
        /// </summary>
        public static void StyleCell(string style, LinearLayout cell, TextView colorStrip)
        {
            StyleItem(style, cell, colorStrip, false);
        }

        /// <summary>
        /// Passes setDefault true, so any unrecognised style resets the row and its check box to
        /// the default colors.
        /// </summary>
        public static void StyleRow(string style, LinearLayout itemView, TextView checkBoxView)
        {
            StyleItem(style, itemView, checkBoxView, true);
        }

        /// <summary>
        /// Returns a drawable resource id, and unknown names fall back to ButtonDefault instead of
        /// failing; for example "blue" gives ButtonBlue and "pink" gives ButtonDefault.
        /// </summary>
        public static int ButtonStyleDrawable(string style)
        {
            switch (style.ToUpper())
            {
                case "GREEN":
                    return Resource.Drawable.ButtonGreen;
                case "PURPLE":
                    return Resource.Drawable.ButtonPurple;
                case "BLUE":
                    return Resource.Drawable.ButtonBlue;
                case "RED":
                    return Resource.Drawable.ButtonRed;
                case "YELLOW":
                    return Resource.Drawable.ButtonYellow;
                default:
                    return Resource.Drawable.ButtonDefault;
            }
        }

        /// <summary>
        /// Applies the check-box color set, not the view background set, to the given view; an
        /// unknown name leaves its background unchanged.
        /// </summary>
        public static void StyleViewBackground(string style, global::Android.Views.View view)
        {
            switch (style.ToUpper())
            {
                case "GREEN":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.greenCheckBoxColor));
                    break;
                case "PURPLE":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.purpleCheckBoxColor));
                    break;
                case "BLUE":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.blueCheckBoxColor));
                    break;
                case "RED":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.redCheckBoxColor));
                    break;
                case "YELLOW":
                    view.SetBackgroundColor(view.Resources.GetColor(Resource.Color.yellowCheckBoxColor));
                    break;
            }

        }

        /// <summary>
        /// Null is tested first because the switch calls ToUpper. A null style always gets the
        /// defaults whatever setDefault says, whereas a non-null unknown name gets them only when
        /// setDefault is true.
        /// </summary>
        static void StyleItem(string style, LinearLayout itemView, TextView checkBoxView, bool setDefault)
        {
            if (style is null)
            {
                checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.defaultCheckBoxColor));
                itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.defaultViewBackgroundColor));
                return;
            }

            switch (style.ToUpper())
            {
                case "GREEN":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.greenCheckBoxColor));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.greenViewBackgroundColor));
                    break;
                case "PURPLE":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.purpleCheckBoxColor));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.purpleViewBackgroundColor));
                    break;
                case "BLUE":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.blueCheckBoxColor));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.blueViewBackgroundColor));
                    break;
                case "RED":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.redCheckBoxColor));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.redViewBackgroundColor));
                    break;
                case "YELLOW":
                    checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.yellowCheckBoxColor));
                    itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.yellowViewBackgroundColor));
                    break;
                default:
                    if (setDefault)
                    {
                        checkBoxView.SetBackgroundColor(checkBoxView.Resources.GetColor(Resource.Color.defaultCheckBoxColor));
                        itemView.SetBackgroundColor(itemView.Resources.GetColor(Resource.Color.defaultViewBackgroundColor));
                    }
                    break;
            }
        }
    }
}
