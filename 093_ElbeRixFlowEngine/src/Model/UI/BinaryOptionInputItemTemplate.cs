/*
 * Describes a two-choice input and turns it into a live BinaryOptionInputItem. Create resolves the
 * two option values, the default value and the two localized captions against the given trinket
 * space, evaluates the hide condition, and hands the results plus this template to the item. The
 * same six settings move through three forms: direct construction, a type-conversion container,
 * and a packed container that Pack writes and the private constructor reads back field by field. A
 * new setting therefore has to be added to all of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class BinaryOptionInputItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
	{
		public BinaryOptionInputItemTemplate(
			string outputVariableName,
			TemplateString optionOneValue,
			TemplateString optionTwoValue,
			bool refuseOptionOne,
			TemplateString defaultValue,
			LocalizedTemplateString optionOneText,
			LocalizedTemplateString optionTwoText,
			ReloadMergeStrategy reloadMergeStrategy)
			: base(outputVariableName, reloadMergeStrategy)
		{
			this.OptionOneValue = optionOneValue;
			this.OptionTwoValue = optionTwoValue;
			this.RefuseOptionOne = refuseOptionOne;
			this.DefaultValue = defaultValue;
			this.OptionOneText = optionOneText;
			this.OptionTwoText = optionTwoText;
		}

		public TemplateString OptionOneValue { get; private set; }

		public TemplateString OptionTwoValue { get; private set; }

		public bool RefuseOptionOne { get; private set; }

		public TemplateString DefaultValue { get; private set; }

		public LocalizedTemplateString OptionOneText { get; private set; }

		public LocalizedTemplateString OptionTwoText { get; private set; }


		/// <summary>
		/// The input collection is not consulted; the result is a SimpleVariable carrying only
		/// OutputVariableName.
		/// </summary>
		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(this.OutputVariableName);
		}

		/// <summary>
		/// Yields lazily in a fixed order: hide condition first, then each option's value and
		/// caption, then the default. A name used by several templates comes out more than once,
		/// since nothing removes duplicates.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (var name in this.ConditionToHideTemplate.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.OptionOneValue.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.OptionOneText.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.OptionTwoValue.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.OptionTwoText.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.DefaultValue.GetNamesOfUsedVariables())
			{
				yield return name;
			}
		}

		/// <summary>
		/// Each template is awaited in turn rather than concurrently, and only the two captions
		/// take languageCode. RefuseOptionOne is not resolved here; it reaches the item only
		/// through the template reference passed as the first argument.
		/// </summary>
		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			var optionOneValue = await this.OptionOneValue.ResolveToString(trinkets);
			var optionTwoValue = await this.OptionTwoValue.ResolveToString(trinkets);
			var defaultValue = await this.DefaultValue.ResolveToString(trinkets);

			var optionOneText = await this.OptionOneText.ResolveToString(trinkets, languageCode);
			var optionTwoText = await this.OptionTwoText.ResolveToString(trinkets, languageCode);

			var hide = await this.ConditionToHideTemplate.IsTruthy(trinkets);

			return new BinaryOptionInputItem(this, optionOneValue, optionTwoValue, defaultValue, optionOneText, optionTwoText, hide, habitat);
		}

		/// <summary>
		/// Takes the already built templates from the container as they are, with no unpacking; the
		/// base state comes from container.Parent.
		/// </summary>
		public BinaryOptionInputItemTemplate(BinaryOptionInputItemTemplateContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			this.OptionOneValue = container.OptionOneValue;
			this.OptionTwoValue = container.OptionTwoValue;
			this.RefuseOptionOne = container.RefuseOptionOne;
			this.DefaultValue = container.DefaultValue;
			this.OptionOneText = container.OptionOneText;
			this.OptionTwoText = container.OptionTwoText;
		}

		/// <summary>
		/// RefuseOptionOne is a plain bool and is copied directly, while every template goes
		/// through packingContext.Pack. The base class's packed state is attached as parent so the
		/// packed constructor can rebuild it.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedBinaryOptionInputItemTemplate
			{
				OptionOneValue = packingContext.Pack(this.OptionOneValue),
				OptionTwoValue = packingContext.Pack(this.OptionTwoValue),
				RefuseOptionOne = this.RefuseOptionOne,
				DefaultValue = packingContext.Pack(this.DefaultValue),
				OptionOneText = packingContext.Pack(this.OptionOneText),
				OptionTwoText = packingContext.Pack(this.OptionTwoText)
			}.WithParent(base.Pack(packingContext));
		}

		/// <summary>
		/// Mirror of Pack: each packed field is unpacked to the type it was packed from, and
		/// packed.Parent restores the base state.
		/// </summary>
		private BinaryOptionInputItemTemplate(PackedBinaryOptionInputItemTemplate packed, PackingContext context)
			: base(packed.Parent, context)
		{
			this.OptionOneValue = context.Unpack<TemplateString>(packed.OptionOneValue);
			this.OptionTwoValue = context.Unpack<TemplateString>(packed.OptionTwoValue);
			this.RefuseOptionOne = packed.RefuseOptionOne;
			this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
			this.OptionOneText = context.Unpack<LocalizedTemplateString>(packed.OptionOneText);
			this.OptionTwoText = context.Unpack<LocalizedTemplateString>(packed.OptionTwoText);
		}

		/// <summary>
		/// Public entry point for unpacking, since the constructor it calls is private.
		/// </summary>
		public static BinaryOptionInputItemTemplate Unpack(PackedBinaryOptionInputItemTemplate packed, PackingContext context)
		{
			return new BinaryOptionInputItemTemplate(packed, context);
		}
	}
}
