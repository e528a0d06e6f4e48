/*
 * Converts a column chart item template to and from JSON. ToJson writes version tag 1, then the
 * prompt, the label and tooltip flags, the size mode, the data source path and the category
 * column. It follows with the legend flag, the axis labels, the title and the data series, and
 * hands the interaction-item base fields to InteractionItemTemplateAbstractConverter as the final
 * parent block. FromJson accepts only tag 1 and reads the same sequence back into a
 * ColumnChartItemTemplateContainer, which it wraps in a ColumnChartItemTemplate with the given
 * context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class ColumnChartItemTemplateTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// This is the only tag FromJson accepts, and any other value makes it throw.
        /// </summary>
        private const int VERSION = 1;
        private const string PROMPT_NAME = "p";
        private const string SHOW_LABEL = "sl";
        private const string SHOW_TOOLTIP = "st";
        private const string CHART_SIZE_MODE = "csm";
        private const string CHART_DATA_SERIE = "cds";
        private const string DATA_SOURCE_NAME = "ds";
        private const string CATEGORY_COLUMN_NAME = "cc";
        /// <summary>
        /// This key has the same value as SHOW_LABEL, so the legend flag stays under "sl" in the data.
        /// </summary>
        private const string SHOW_LEGEND_NAME = "sl";
        private const string X_AXIS_LABEL_NAME = "xal";
        private const string Y_AXIS_LABEL_NAME = "yal";
        private const string TITLE_NAME = "t";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            int version = reader.ReadVersionTag();
            // FromJson itself is not async, so the throw in the default arm happens during the
            // call, not when the returned task is awaited.
            return version switch
            {
                VERSION => FromJsonV1(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}")
            };
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            LocalizedTemplateString promptTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_NAME, context);
            bool showLabels = reader.ReadBoolProperty(SHOW_LABEL);
            bool showTooltip = reader.ReadBoolProperty(SHOW_TOOLTIP);
            ChartSizeMode chartSize = reader.ReadStringProperty(CHART_SIZE_MODE).ToEnum<ChartSizeMode>();
            // The data source may be absent, and ConvertSource turns a null or empty string into a
            // null usage instead of parsing it.
            VariableUsage source = ConvertSource(reader.ReadStringProperty(DATA_SOURCE_NAME));
            string categoryColumn = reader.ReadStringProperty(CATEGORY_COLUMN_NAME);
            bool showLegend = reader.ReadBoolProperty(SHOW_LABEL);
            var xAxisLabelTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(X_AXIS_LABEL_NAME, context);
            var yAxisLabelTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(Y_AXIS_LABEL_NAME, context);
            LocalizedTemplateString title = await reader.ReadKnownObject<LocalizedTemplateString>(TITLE_NAME, context);
            // Series are read after the title and before the parent, in the same order ToJson
            // writes them.
            var series = await reader.ReadManyKnown<ChartDataSerieTemplate>(CHART_DATA_SERIE, context);
            InteractionItemTemplateContainer parent = await reader.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(reader, context));

            return new ColumnChartItemTemplate(new ColumnChartItemTemplateContainer(promptTemplate, showLabels, showTooltip, chartSize, source, categoryColumn, showLegend, xAxisLabelTemplate, yAxisLabelTemplate, title, series, parent), context);
        }

        /// <summary>
        /// Maps the stored source string back to a VariableUsage and reverses ToTypeAndPathString
        /// from ToJson. Null or "" gives null, and any other value goes to ParseWithType.
        /// </summary>
        private VariableUsage ConvertSource(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            return VariableUsage.ParseWithType(value);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            ColumnChartItemTemplate template = (ColumnChartItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(PROMPT_NAME, template.PromptTemplate, context);

            writer.WriteBoolProperty(SHOW_LABEL, template.ShowLabels);
            writer.WriteBoolProperty(SHOW_TOOLTIP, template.ShowTooltip);
            writer.WriteStringProperty(CHART_SIZE_MODE, template.ChartSize.ToString());
            // When Source is null, the ?. operator writes a null string here. ConvertSource later
            // reads that back as a null usage.
            writer.WriteStringProperty(DATA_SOURCE_NAME,template.Source?.ToTypeAndPathString());
            writer.WriteStringProperty(CATEGORY_COLUMN_NAME, template.CategoryColumn);
            // The value written in this slot is ShowLegends, and the reader at FromJsonV1 loads it
            // as showLegend.
            writer.WriteBoolProperty(SHOW_LEGEND_NAME, template.ShowLegends);
            await writer.WriteKnownObjectAsync(X_AXIS_LABEL_NAME, template.XAxisLabelTemplate , context);
            await writer.WriteKnownObjectAsync(Y_AXIS_LABEL_NAME, template.YAxisLabelTemplate, context);
            await writer.WriteKnownObjectAsync(TITLE_NAME, template.TitleTemplate, context);
            await writer.WriteManyKnownAsync(CHART_DATA_SERIE, template.Series, context);
            // The base interaction-item fields go after all chart fields, so FromJsonV1 reads the
            // parent last.
            await writer.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(template, writer, context));
        }
    }
}
