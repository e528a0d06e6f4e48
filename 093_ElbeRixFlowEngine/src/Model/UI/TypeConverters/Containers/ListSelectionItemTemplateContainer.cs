/*
 * Holds a list selection item's settings, each assigned once by a twelve-argument constructor and
 * linked through Parent to the input-interaction level. Row template, source and prompt match the
 * list presentation item. The rest covers the selection itself: single or multiple choice, a
 * default selection expression, a result transformation expression, an inline option, auto-show,
 * whether an empty result is allowed, and barcode matching.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class ListSelectionItemTemplateContainer
	{
		/// <summary>
		/// The argument order differs from the property order, and handlesBarcodesInternally and
		/// allowEmpty are adjacent bools, so passing them swapped still compiles.
		/// </summary>
		public ListSelectionItemTemplateContainer(ListRowTemplate rowTemplate, bool multiSelect, VariableUsage source, LocalizedTemplateString prompt, TemplateString resultTransformationExpression, bool autoShow, ListSelectionInlineOption inlineOption, TemplateString defaultSelectionExpression, IReadOnlyList<string> barcodeMatchFields, bool handlesBarcodesInternally, bool allowEmpty, InputInteractionItemTemplateContainer parent)
		{
			RowTemplate = rowTemplate;
			MultiSelect = multiSelect;
			Source = source;
			Prompt = prompt;
			ResultTransformationExpression = resultTransformationExpression;
			AutoShow = autoShow;
			InlineOption = inlineOption;
			DefaultSelectionExpression = defaultSelectionExpression;
			BarcodeMatchFields = barcodeMatchFields;
			HandlesBarcodesInternally = handlesBarcodesInternally;
			AllowEmpty = allowEmpty;
			Parent = parent;
		}

		public ListRowTemplate RowTemplate
		{
			get;
			private set;
		}

		public bool MultiSelect
		{
			get;
			private set;
		}

		public VariableUsage Source
		{
			get;
			private set;
		}
		
		public LocalizedTemplateString Prompt
		{
			get;
			private set;
		}

		public TemplateString ResultTransformationExpression
		{
			get;
			private set;
		}

		public bool AutoShow
		{
			get;
			private set;
		}

		public bool AllowEmpty
		{
			get;
			private set;
		}

		public ListSelectionInlineOption InlineOption
		{
			get;
			private set;
		}

		public TemplateString DefaultSelectionExpression
		{
			get;
			private set;
		}

		/// <summary>
		/// Kept as the caller's IReadOnlyList reference; null and empty lists are stored unchanged.
		/// </summary>
		public IReadOnlyList<string> BarcodeMatchFields
		{
			get;
			private set;
		}

		public bool HandlesBarcodesInternally
		{
			get;
			private set;
		}

		public InputInteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
	}
}
