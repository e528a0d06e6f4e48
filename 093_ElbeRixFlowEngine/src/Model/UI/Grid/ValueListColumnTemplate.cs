/*
 * Describes a grid column built from a row source expression, a row text expression and an
 * optional key expression, along with a source column, dependency column identities and edit
 * settings. It can be built directly from every setting, from a GridColumnTemplateContainer that
 * holds the shared column data, or from the packed form made by Pack, where expressions become
 * strings and the shared data travels as the packed parent. CreateColumn turns the template into a
 * runtime ValueListColumn, and GetNamesOfUsedVariables reports the variables its expressions use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public class ValueListColumnTemplate : GridColumnTemplate, ICanBePacked, ICanHaveASourceColumn, ITypeConvertable
    {
        /// <summary>
        /// Shared column settings go to the base constructor and the value-list settings are kept
        /// here. dependencyColumnIdentities is copied to an array, so a lazy or later-changed
        /// sequence from the caller has no effect, and a null sequence makes ToArray throw.
        /// </summary>
        public ValueListColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, TemplateString sourceExpression, TemplateString rowTextExpression, TemplateString keyExpressionOrNull, bool selectKey, VariableUsage sourceColumnOrNull, IEnumerable<Guid> dependencyColumnIdentities, GridColumnSize size, bool editableForNew, GridColumnSizeMode sizeMode, TemplateString cellColor, bool scannable, ReloadMergeStrategy reloadMergeStrategy)
        : base(identity, outputName, title, size, true, sizeMode, cellColor)
        {
            RowSourceExpression = sourceExpression;
            RowTextExpression = rowTextExpression;
            KeyExpressionOrNull = keyExpressionOrNull;
            SourceColumnOrNull = sourceColumnOrNull;
            SelectKey = selectKey;
            DependencyColumnIdentities = dependencyColumnIdentities.ToArray();
            EditableForNew = editableForNew;
            Scannable = scannable;
            ReloadMergeStrategy = reloadMergeStrategy;
        }

        internal override bool IsReadOnly => false;

        public TemplateString RowSourceExpression { get; }
        public TemplateString RowTextExpression { get; }
        public TemplateString KeyExpressionOrNull { get; }
        public VariableUsage SourceColumnOrNull { get; }
        public IEnumerable<Guid> DependencyColumnIdentities { get; }
        public bool SelectKey { get; }
        public bool EditableForNew { get; }
        public bool Scannable { get; }
        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        internal override GridColumn CreateColumn(string title)
        {
            // Each call makes a new runtime column bound to this template, under the given title.
            return new ValueListColumn(this, title);
        }

        /// <summary>
        /// Names are yielded lazily in a fixed order: base template first, then row source, row
        /// text and key expression. Duplicates are kept, so a caller that needs a set must remove
        /// them itself.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var variable in base.GetNamesOfUsedVariables())
            {
                yield return variable;
            }

            foreach (var variable in RowSourceExpression.GetNamesOfUsedVariables())
            {
                yield return variable;
            }

            foreach (var variable in RowTextExpression.GetNamesOfUsedVariables())
            {
                yield return variable;
            }

            // KeyExpressionOrNull is null for a template built with no key expression, and then
            // adds no names.
            foreach (var variable in KeyExpressionOrNull.GetNamesOfUsedVariables())
            {
                yield return variable;
            }
        }

        /// <summary>
        /// Expressions are stored as their ToString text and the source column as its type-and-path
        /// string, with a null key or source column written as null; the result gets the base
        /// template's packed data as its parent through WithParent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedValueListColumnTemplate
            {
                SourceExpression = RowSourceExpression.ToString(),
                RowTextExpression = RowTextExpression.ToString(),
                DependencyColumnIdentities = DependencyColumnIdentities.ToList(),
                KeyExpression = KeyExpressionOrNull?.ToString(),
                SourceColumnOrNull = SourceColumnOrNull?.ToTypeAndPathString(),
                SelectKey = SelectKey,
                IsEditableForNew = EditableForNew
            }.WithParent(PackGridColumnTemplate(packingContext));
        }

        /// <summary>
        /// Reverses Pack: the parent layer goes to the base constructor, the expression strings are
        /// parsed again with TemplateString.Parse, and the key and source column stay null when
        /// their packed strings are null.
        /// </summary>
        public ValueListColumnTemplate(PackedValueListColumnTemplate packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            RowSourceExpression = TemplateString.Parse(packed.SourceExpression);
            RowTextExpression = TemplateString.Parse(packed.RowTextExpression);
            // Thing exposes the packed List<Guid>; copying it to an array keeps this template
            // separate from the packed object.
            DependencyColumnIdentities = packed.DependencyColumnIdentities.Thing.ToArray();
            SourceColumnOrNull = packed.SourceColumnOrNull != null ? VariableUsage.ParseWithType(packed.SourceColumnOrNull) : null;
            KeyExpressionOrNull = packed.KeyExpression != null ? TemplateString.Parse(packed.KeyExpression) : null;
            SelectKey = packed.SelectKey;
            EditableForNew = packed.IsEditableForNew;
        }

        /// <summary>
        /// Used when the shared column data already sits in a GridColumnTemplateContainer; like the
        /// first constructor, it copies the dependency identities to an array.
        /// </summary>
        public ValueListColumnTemplate(TemplateString sourceExpression, TemplateString rowTextExpression, TemplateString keyExpressionOrNull, bool selectKey, VariableUsage sourceColumnOrNull, IEnumerable<Guid> dependencyColumnIdentities, bool editableForNew, bool scannable, ReloadMergeStrategy reloadMergeStrategy, GridColumnTemplateContainer parent)
        : base(parent)
        {
            RowSourceExpression = sourceExpression;
            RowTextExpression = rowTextExpression;
            KeyExpressionOrNull = keyExpressionOrNull;
            SourceColumnOrNull = sourceColumnOrNull;
            SelectKey = selectKey;
            DependencyColumnIdentities = dependencyColumnIdentities.ToArray();
            EditableForNew = editableForNew;
            Scannable = scannable;
            ReloadMergeStrategy = reloadMergeStrategy;
        }
    }
}
