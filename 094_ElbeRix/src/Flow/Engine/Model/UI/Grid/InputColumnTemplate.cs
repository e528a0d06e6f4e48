/*
 * Base for grid columns whose cells can be entered, adding editability, editability for new rows,
 * an optional source column and a default value to the shared column settings.
 * PackInputColumnTemplate nests the shared grid-column container as its parent. The unpacking
 * constructor restores these fields and hands the parent to the base.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    using System;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
    using Text;
    using Variables;
    using Runtime;
    using Runtime.UI.Grid;

    public abstract class InputColumnTemplate : GridColumnTemplate, ICanHaveASourceColumn
    {
        public InputColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, bool isEditable, VariableUsage sourceColumnOrNull,
            TemplateString defaultValue, GridColumnSize size, bool visible, bool editableForNew, GridColumnSizeMode sizeMode, TemplateString cellColor)
            : base(identity, outputName, title, size, visible, sizeMode, cellColor)
        {
            this.IsEditable = isEditable;
            this.SourceColumnOrNull = sourceColumnOrNull;
            this.DefaultValue = defaultValue;
            this.EditableForNew = editableForNew;
        }

        internal override bool IsReadOnly
        {
            get
            {
                // Only IsEditable decides read-only status; EditableForNew is kept separately and
                // is not consulted here.
                return !this.IsEditable;
            }
        }

        public bool IsEditable { get; private set; }

        public bool EditableForNew { get; private set; }

        /// <summary>
        /// Null when the column has no source column, a state that survives packing as a null
        /// SourceColumn.
        /// </summary>
        public VariableUsage SourceColumnOrNull { get; private set; }

        public TemplateString DefaultValue { get; private set; }

        public PackingContainer PackInputColumnTemplate(PackingContext packingContext)
        {
            return
                new PackedInputColumnTemplate()
                    {
                        IsEditable = this.IsEditable,
                        IsEditableForNew = this.EditableForNew,
                        SourceColumn = this.SourceColumnOrNull != null ? this.SourceColumnOrNull.ToTypeAndPathString() : null,
                        DefaultValue = this.DefaultValue != null ? this.DefaultValue.ToString() : null
                    }.
                        WithParent(this.PackGridColumnTemplate(packingContext));
        }

        public InputColumnTemplate(PackedInputColumnTemplate packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            this.IsEditable = packed.IsEditable;
            this.EditableForNew = packed.IsEditableForNew;
            // A null packed source column stays null, keeping the column without a source.
            this.SourceColumnOrNull = packed.SourceColumn != null ? VariableUsage.ParseWithType(packed.SourceColumn) : null;
            // A missing default value is parsed from an empty string, so DefaultValue is never
            // null after unpacking. For example, a column built with a null default and then
            // packed comes back holding TemplateString.Parse("").
            this.DefaultValue = TemplateString.Parse((packed.DefaultValue != null ? packed.DefaultValue.Value : "") ?? "");
        }
    }
}
