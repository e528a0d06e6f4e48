/*
 * Describes a grid column built from a row source expression, a per-row text expression, an
 * optional key expression, an optional source column and a set of other column identities.
 * CreateColumn turns it into a runtime ValueListColumn. Pack and the decoding constructor map each
 * property to and from a PackedValueListColumnTemplate whose parent holds the shared grid-column
 * data. In the packed form, expressions are kept as strings and the source column as a
 * type-and-path string, and the optional values are null in both forms when unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.ParameterException;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Plugin;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Text;
using GridParamHelp = ElbeRix.Flow.Engine.Model.UI.Template.ParameterHelp.GridColumnDefinition;
using NC = ElbeRix.Flow.Engine.Runtime.UI.Grid;
using TypeNameMapping = ElbeRix.Framework.Plugin.TypeNameMapping;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
	#region public class ValueListColumnTemplate

	public class ValueListColumnTemplate : GridColumnTemplate, ICanBePacked, ICanHaveASourceColumn
	{
		#region Properties

		#region Public

		public TemplateString RowSourceExpression {get; private set;}

		public TemplateString RowTextExpression { get; private set; }

		public TemplateString KeyExpressionOrNull { get; private set; }

		public VariableUsage SourceColumnOrNull { get; private set; }

		public IEnumerable<Guid> DependencyColumnIdentities { get; private set; }

		public bool SelectKey { get; private set; }

		public bool EditableForNew { get; private set; }

		#endregion
		#region Overrides

		#region Overrides of TrinketTemplate

		/// <summary>
		/// The template never reports itself as read-only, whatever SourceColumnOrNull or
		/// EditableForNew hold.
		/// </summary>
		internal override bool IsReadOnly
		{
			get { return false; }
		}

		#endregion
		#endregion
		#endregion

		#region Constructors

		public ValueListColumnTemplate(
			Guid identity, 
			string outputName, 
			LocalizedTemplateString title, 
			TemplateString sourceExpression, 
			TemplateString rowTextExpression, 
			TemplateString keyExpressionOrNull, 
			bool selectKey, 
			VariableUsage sourceColumnOrNull, 
			IEnumerable<Guid> dependencyColumnIdentities, 
			GridColumnSize size, 
			bool editableForNew, 
			GridColumnSizeMode sizeMode, TemplateString cellColor)
			: base(identity, outputName, title, size, true, sizeMode, cellColor)
		{
			RowSourceExpression = sourceExpression;
			RowTextExpression = rowTextExpression;
			KeyExpressionOrNull = keyExpressionOrNull;
			SourceColumnOrNull = sourceColumnOrNull;
			SelectKey = selectKey;
			// Copies the identities into an array, so later changes to the caller's sequence are
			// not seen and a lazy sequence is enumerated once; a null argument throws here.
			DependencyColumnIdentities = dependencyColumnIdentities.ToArray();
			EditableForNew = editableForNew;
		}

		#endregion

		#region Methods
		#region Overrides
		#region Overrides of GridColumnTemplate

		internal override GridColumn CreateColumn(ITrinketSpace trinkets, string languageCode)
		{
			// Each call builds a fresh runtime ValueListColumn for this template, language and
			// trinket space.
			return new ValueListColumn (this, languageCode, trinkets);
		}

		#endregion
		#endregion
		#region Encoding

		#region Implementation of ICanBePacked

		public PackingContainer Pack (PackingContext packingContext)
		{
			// KeyExpressionOrNull and SourceColumnOrNull are packed as null when unset, and
			// decoding checks for that null; the two row expressions and the identity list have no
			// such check and would throw on null.
			var packed = new PackedValueListColumnTemplate
			             	{
								SourceExpression = RowSourceExpression.ToString(),
								RowTextExpression = RowTextExpression.ToString(),
								DependencyColumnIdentities = DependencyColumnIdentities.ToList(),
								KeyExpression = KeyExpressionOrNull!= null? KeyExpressionOrNull.ToString(): null,
								SourceColumnOrNull = SourceColumnOrNull!= null? SourceColumnOrNull.ToTypeAndPathString():null,
								SelectKey = SelectKey,
								IsEditableForNew = EditableForNew,
			             	};

			// Wraps the column-specific values around the packed grid-column data, which the
			// decoding constructor hands back to the base through packed.Parent.
			return packed.WithParent (PackGridColumnTemplate(packingContext));
		}

		#endregion

		#endregion
		#region Decoding

		public ValueListColumnTemplate (PackedValueListColumnTemplate packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{			
			// Reverses Pack step by step: strings are parsed back into templates, and the null
			// checks on the key and source column mirror the ones used when packing.
			RowSourceExpression = TemplateString.Parse(packed.SourceExpression);
			RowTextExpression = TemplateString.Parse(packed.RowTextExpression);
			// The packed list is read through Thing and copied into an array, matching what the
			// other constructor stores.
			DependencyColumnIdentities = packed.DependencyColumnIdentities.Thing.ToArray ();
			SourceColumnOrNull = packed.SourceColumnOrNull != null ? VariableUsage.ParseWithType(packed.SourceColumnOrNull) : null;
			KeyExpressionOrNull = packed.KeyExpression != null? TemplateString.Parse (packed.KeyExpression): null;
			// Relies on PackedBoolean converting implicitly to bool, just as Pack relies on the
			// reverse conversion.
			SelectKey = packed.SelectKey;
			EditableForNew = packed.IsEditableForNew;
		}

		#endregion

		#endregion
	}

	#endregion
}
