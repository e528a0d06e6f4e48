/*
 * Builds translation keys by appending a fixed suffix to a GUID's default string form, for example
 * "<guid>-ChartTitle".
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Chart
{
    internal static class TranslationCodes
    {
        public static string Title(Guid portletCode)
        {
            return portletCode + "-ChartTitle";
        }

        public static string SerieName(Guid serieCode)
        {
            return serieCode + "-SerieName";
        }
    }
}
