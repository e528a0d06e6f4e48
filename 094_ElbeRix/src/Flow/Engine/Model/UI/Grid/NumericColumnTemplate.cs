/*
 * Describes a numeric input column that adds a display format string to the input-column settings.
 * Packing stores the format next to the input-column container, and unpacking restores it as the
 * same string while the base restores everything else.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    using System;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
    using Runtime.UI.Grid;
    using Text;
    using Variables;
    using Runtime;

    public class NumericColumnTemplate : InputColumnTemplate, ICanBePacked
    {
        public NumericColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, bool isEditable, VariableUsage sourceColumnOrNull,
            TemplateString defaultValue, GridColumnSize size, string displayFormat, bool visible, bool editableForNew, GridColumnSizeMode sizeMode, TemplateString rowColor)
            : base(identity, outputName, title, isEditable, sourceColumnOrNull, defaultValue, size, visible, editableForNew, sizeMode, rowColor)
        {
            // Kept exactly as given, null included; nothing here checks the format.
            this.DisplayFormat = displayFormat;
        }

        /// <summary>
        /// Unlike the other settings, this has a public setter, so it can change after construction
        /// and the change is packed.
        /// </summary>
        public string DisplayFormat { get; set; }

        internal override Runtime.UI.Grid.GridColumn CreateColumn(ITrinketSpace trinkets, string languageCode)
        {
            return new NumericColumn(this, languageCode, trinkets);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Only DisplayFormat is added; every other field is packed by PackInputColumnTemplate.
            return new PackedNumericColumnTemplate()
            {
                DisplayFormat = this.DisplayFormat
            }.
            WithParent(this.PackInputColumnTemplate(packingContext));
        }

        public NumericColumnTemplate(PackedNumericColumnTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            this.DisplayFormat = packed.DisplayFormat;
        }
    }
}
