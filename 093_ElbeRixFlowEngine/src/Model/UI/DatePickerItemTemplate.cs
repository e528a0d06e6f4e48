/*
 * Describes a date input that writes its result to a single simple variable and builds a
 * DatePickerItem at runtime. Create takes the starting date from DefaultValue when one is set;
 * otherwise it uses today or an empty date, depending on AllowEmpty. Pack and the packed-form
 * constructor convert Prompt, DefaultValue and AllowEmpty to and from a packed container. A
 * further constructor reads the same fields from a type-converter container.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class DatePickerItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
		public DatePickerItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, ReloadMergeStrategy reloadMergeStrategy)
			:base(outputVariableName, reloadMergeStrategy)
		{
			this.Prompt = prompt;
			this.DefaultValue = defaultValue;
			this.AllowEmpty = allowEmpty;
		}

		public LocalizedTemplateString Prompt { get; private set; }
		public TemplateString DefaultValue { get; private set; }
		public DateTime Value { get; set; }
		public bool AllowEmpty { get; private set; }

		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
		    return new SimpleVariable(OutputVariableName);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (var v in ConditionToHideTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in Prompt.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in DefaultValue.GetNamesOfUsedVariables())
			{
				yield return v;
			}
		}

		/// <summary>
		/// Without a usable default, the start value is today's date at midnight, or
		/// default(DateTime) when AllowEmpty is set.
		/// </summary>
		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			var value = AllowEmpty ? default(DateTime) : DateTime.Now.Date;
            var prompt = await Prompt.ResolveToString(trinkets, languageCode);
			// A default that cannot be converted to a date raises TrinketConversionException,
			// which is swallowed so the start value chosen above stays. Other exceptions still
			// propagate, and the prompt is resolved outside this guard.
			try
			{
				if (DefaultValue != null && !DefaultValue.IsEmpty)
				{
					var defaultTrinket = await DefaultValue.ResolveToTrinket(trinkets);
					// Only the date part is kept; any time of day in the default is dropped.
					value = TrinketConvert.ConvertToDateTimeTrinket(defaultTrinket).Value.Date;
				}
				else
				{
					if (AllowEmpty)
					{
						value = default(DateTime);
					}
				}
			}
		    catch (TrinketConversionException)
		    {
		    }

			return new DatePickerItem(
				this, 
				prompt,
				value,
				await ConditionToHideTemplate.IsTruthy(trinkets),
				habitat);
		}

		/// <summary>
		/// Value is not packed; only Prompt, DefaultValue and AllowEmpty are stored next to the
		/// base fields.
		/// </summary>
		public ElbeRix.Framework.Serialization.PackingContainer Pack(PackingContext context)
		{
			return new PackedDatePickerItemTemplate()
			{
				Prompt = context.Pack(this.Prompt),
				DefaultValue = context.Pack(this.DefaultValue),
				AllowEmpty = this.AllowEmpty
			}.WithParent(base.Pack(context));
		}


		public DatePickerItemTemplate(PackedDatePickerItemTemplate packed, PackingContext context) : base(packed.Parent, context)
		{
			this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
			this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
			this.AllowEmpty = packed.AllowEmpty;
		}


		public DatePickerItemTemplate(DatePickerItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			this.Prompt = container.Prompt;
			this.DefaultValue = container.DefaultValue;
			this.AllowEmpty = container.AllowEmpty;
		}
	}
}
