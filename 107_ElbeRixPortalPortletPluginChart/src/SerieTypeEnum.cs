/*
 * Lists the series types a chart can draw, with values 0, 1 and 2 and display names in Description
 * attributes.
 */
using System.ComponentModel;

namespace ElbeRix.Portal.PortletPlugin.Chart
{
    public enum SerieTypeEnum
    {
        [Description("Bar")] GenericBar,
        [Description("Line")] OrdinaryLine,
        [Description("Soft Line")] SoftLine
    }
}
