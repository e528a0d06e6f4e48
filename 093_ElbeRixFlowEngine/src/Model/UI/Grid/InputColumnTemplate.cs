/*
 * Adds what an input column needs on top of the shared column settings: whether it can be edited
 * for existing and for new rows, an optional source column, a default value template and a reload
 * merge strategy. Read-only state follows IsEditable alone. PackInputColumnTemplate builds the
 * middle packed layer, above the grid column layer, which subclass Pack methods wrap. The packed
 * and container constructors read the values back.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public abstract class InputColumnTemplate : GridColumnTemplate, ICanHaveASourceColumn
    {
        public InputColumnTemplate(Guid identity, String outputName, LocalizedTemplateString title, Boolean isEditable, VariableUsage sourceColumnOrNull,
            TemplateString defaultValue, GridColumnSize size, Boolean visible, Boolean editableForNew, GridColumnSizeMode sizeMode, TemplateString cellColor, ReloadMergeStrategy reloadMergeStrategy)
            : base(identity, outputName, title, size, visible, sizeMode, cellColor)
        {
            IsEditable = isEditable;
            SourceColumnOrNull = sourceColumnOrNull;
            DefaultValue = defaultValue;
            EditableForNew = editableForNew;
            ReloadMergeStrategy = reloadMergeStrategy;
        }

        /// <summary>
        /// EditableForNew plays no part here: a column with IsEditable false is read-only even if
        /// new rows can be edited.
        /// </summary>
        internal override Boolean IsReadOnly => !IsEditable;

        public Boolean IsEditable { get; }

        public Boolean EditableForNew { get; }

        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public VariableUsage SourceColumnOrNull { get; }

        public TemplateString DefaultValue { get; }

        public override IEnumerable<String> GetNamesOfUsedVariables()
        {
            foreach (String name in base.GetNamesOfUsedVariables())
            {
                yield return name;
            }
            foreach (String name in DefaultValue.GetNamesOfUsedVariables())
            {
                yield return name;
            }
        }

        public PackingContainer PackInputColumnTemplate(PackingContext packingContext)
        {
            return new PackedInputColumnTemplate()
            {
                IsEditable = IsEditable,
                IsEditableForNew = EditableForNew,
                SourceColumn = SourceColumnOrNull?.ToTypeAndPathString(),
                DefaultValue = DefaultValue?.ToString()
            }
            .WithParent(PackGridColumnTemplate(packingContext));
        }

        public InputColumnTemplate(PackedInputColumnTemplate packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            IsEditable = packed.IsEditable;
            EditableForNew = packed.IsEditableForNew;
            SourceColumnOrNull = packed.SourceColumn != null ? VariableUsage.ParseWithType(packed.SourceColumn) : null;

            DefaultValue = TemplateString.Parse(packed.DefaultValue?.Value ?? "");
        }
        protected InputColumnTemplate(InputColumnTemplateContainer columnTemplateContainer)
            : base(columnTemplateContainer)
        {
            IsEditable = columnTemplateContainer.IsEditable;
            EditableForNew = columnTemplateContainer.EditableForNew;
            SourceColumnOrNull = columnTemplateContainer.SourceColumnOrNull != null ? VariableUsage.ParseWithType(columnTemplateContainer.SourceColumnOrNull) : null;

            // The container already holds a TemplateString, so nothing is parsed here, unlike the
            // source column just above.
            DefaultValue = columnTemplateContainer.DefaultValue;
            ReloadMergeStrategy = columnTemplateContainer.ReloadMergeStrategy;
        }
    }
}
