/*
 * Describes a grid column of numbers: the input-column settings of its base plus a display format
 * text and a Scannable flag, with a NumericColumn created at runtime. Pack stores the display
 * format in its own layer over the input-column layer, and the packed constructor reads it back
 * from there.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using System;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public class NumericColumnTemplate : InputColumnTemplate, ICanBePacked, ITypeConvertable
    {
        public NumericColumnTemplate(Guid identity, String outputName, LocalizedTemplateString title, Boolean isEditable, VariableUsage sourceColumnOrNull,
            TemplateString defaultValue, GridColumnSize size, String displayFormat, Boolean visible, Boolean editableForNew, GridColumnSizeMode sizeMode, TemplateString cellColor, Boolean scannable, ReloadMergeStrategy reloadMergeStrategy)
            : base(identity, outputName, title, isEditable, sourceColumnOrNull, defaultValue, size, visible, editableForNew,sizeMode, cellColor, reloadMergeStrategy)
        {
            DisplayFormat = displayFormat;
            Scannable = scannable;
        }

        /// <summary>
        /// Unlike the other settings, it has a public setter, so the format can change after
        /// construction.
        /// </summary>
        public String DisplayFormat { get; set; }
        public Boolean Scannable { get; }


        internal override GridColumn CreateColumn(String title)
        {
            return new NumericColumn(this, title);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedNumericColumnTemplate()
            {
                DisplayFormat = DisplayFormat
            }
            .WithParent(PackInputColumnTemplate(packingContext));
        }

        public NumericColumnTemplate(PackedNumericColumnTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            // The base constructor reads the parent layers first; only the display format is taken
            // from this layer.
            DisplayFormat = packed.DisplayFormat;
        }

        public NumericColumnTemplate(String displayFormat, Boolean scannable, InputColumnTemplateContainer parent)
            : base(parent)
        {
            this.DisplayFormat = displayFormat;
            Scannable = scannable;
        }
    }
}
