/*
 * Declares a smaller icon helper contract whose styles are chosen by icon part rather than by
 * component type.
 */
using System;
using ElbeRix.Flow.Client.SharedWebComponents.Models;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    /// <summary>
    /// Names the icon parts that GetStyle can produce a style for.
    /// </summary>
    public enum IconComponent
    {
        Main,
        MainBg,
        Secondary
    }

    public interface IIconSvgHelper
    {
        IconSvgInformation GetIconMain(String icon, String color);

        IMaybe<IconSvgInformation> GetIconSecondary(String icon, String color);

        /// <summary>
        /// Size defaults to 64 when callers omit it.
        /// </summary>
        IconSvgStyle GetStyle(IconComponent component, String color, int size = 64);
    }
}
