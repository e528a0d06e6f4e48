/*
 * Constant prefixes for translation keys, grouped by portlet kind. The top-level Column and
 * CustomButton prefixes are not tied to any one portlet group.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    public static class PortletTranslationKeyPrefix
    {
        /// <summary>
        /// The nested classes only group constants; they are never instantiated here.
        /// </summary>
        public class RecordView
        {
            public const string GroupName = "GroupName";
            public const string GroupColumnName = "GroupColumnName";
        }

        public class Filter
        {
            public const string Name = "Name";
        }

        public class Chart
        {
            /// <summary>
            /// Prefix for chart data series names, the items the chart packages translate.
            /// </summary>
            public const string DataSeriesName = "DataSeriesName";
        }

        public const string Column       = "Column";
        public const string CustomButton = "CustomButton";

        public class Kanban
        {
            public const string CardHeader               = "CardHeader";
            public const string CardLabel                = "CardLabel";
            public const string CardText                 = "CardText";
            /// <summary>
            /// Kanban, Scheduler and Gantt all use the same "TooltipValue" text, so the prefix
            /// alone does not tell those portlets apart.
            /// </summary>
            public const string TooltipValue             = "TooltipValue";
        }

        public class Scheduler
        {
            public const string TooltipValue             = "TooltipValue";
        }

        public class Html
        {
            public const string BodyValue                = "BodyValue";
            public const string HeadValue                = "HeadValue";
            public const string ScriptValue              = "ScriptValue";
        }

        public class Text
        {
            public const string Value                    = "Value";
        }
        
        public class Map
        {
            /// <summary>
            /// Map prefixes carry a "Map" in their text, unlike the other tooltip prefixes.
            /// </summary>
            public const string Tooltip                  = "MapTooltip";
            public const string Label                    = "MapLabel";
        }

        public class Gantt
        {
            public const string TooltipValue = "TooltipValue";
        }
    }
}
