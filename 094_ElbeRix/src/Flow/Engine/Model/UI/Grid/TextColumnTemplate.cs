/*
 * Defines the grid column template for plain text input. It adds nothing to its input-column base
 * except how it builds a runtime column and how it is packed. Packing wraps an empty
 * PackedTextColumnTemplate around the packed input-column data, and the decoding constructor reads
 * that data back from the container's parent, so both sides must keep the same nesting.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.ParameterException;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using Newtonsoft.Json;
using ElbeRix.Framework.Serialization;
using GridParamHelp = ElbeRix.Flow.Engine.Model.UI.Template.ParameterHelp.GridColumnDefinition;
using NC = ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Plugin;
using TypeNameMapping = ElbeRix.Framework.Plugin.TypeNameMapping;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Diagnostics;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
	#region public class TextColumnTemplate

	public class TextColumnTemplate : InputColumnTemplate, ICanBePacked
	{
		#region Constructors

		public TextColumnTemplate (Guid identity, string outputName, LocalizedTemplateString title,
			bool isEditable, VariableUsage sourceColumnOrNull, TemplateString defaultValue, GridColumnSize size = GridColumnSize.Stretching, bool visible = true, bool editableForNew = true, GridColumnSizeMode sizeMode = GridColumnSizeMode.Stretch, TemplateString rowColor = null)
			: base(identity, outputName, title, isEditable, sourceColumnOrNull, defaultValue, size, visible, editableForNew, sizeMode, rowColor)
		{
		}

		#endregion

		internal override GridColumn CreateColumn (ITrinketSpace trinkets, string languageCode)
		{
			// Each call builds a fresh runtime TextColumn bound to this template, the requested
			// language and the given trinket space.
			return new TextColumn (this, languageCode, trinkets);
		}

		#region IPackable

		#region Implementation of ICanBePacked

		public PackingContainer Pack (PackingContext packingContext)
		{
			// The text-specific container is left with no values of its own here; all state
			// travels in the parent produced by PackInputColumnTemplate.
			var packed = PackingContainerExtensions.WithParent (
				new PackedTextColumnTemplate (),
				PackInputColumnTemplate (packingContext)
			);

			return packed;
		}

		#endregion

		#region Decoding

		/// <summary>
		/// Expects the parent to be a PackedInputColumnTemplate, as Pack produces; a parent of any
		/// other type makes the cast throw.
		/// </summary>
		public TextColumnTemplate (PackedTextColumnTemplate packed, PackingContext context)
			: base ((PackedInputColumnTemplate)packed.Parent, context)
		{
		}
		#endregion

		#endregion

	}

	#endregion

}
