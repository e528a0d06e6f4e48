/*
 * Describes a clickable button and produces a ButtonItem from it. Only the caption is resolved at
 * creation, against the trinket space and the language. IsDefault, IsAlwaysEnabled,
 * VisibilityCondition and ExitId stay on the template, which the item receives as its first
 * argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class ButtonItemTemplate : InteractionItemTemplate, ITypeConvertable
	{
		/// <summary>
		/// Each template built this way gets a fresh random Guid as its identity, so two buttons
		/// built from the same arguments are still distinct. The container constructor instead
		/// takes its identity from container.Parent.
		/// </summary>
		public ButtonItemTemplate(LocalizedTemplateString text, bool isDefault, bool isAlwaysEnabled, TemplateString visibilityCondition, string exitId)
			: base(System.Guid.NewGuid())
		{
			this.TextTemplate = text;
			this.IsDefault = isDefault;
			this.IsAlwaysEnabled = isAlwaysEnabled;
			this.VisibilityCondition = visibilityCondition;
			this.ExitId = exitId;
		}

		public LocalizedTemplateString TextTemplate { get; }

		public bool IsDefault { get; }

		public bool IsAlwaysEnabled { get; }

		public TemplateString VisibilityCondition { get; }

		public string ExitId { get; } 

		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			var text = await this.TextTemplate.ResolveToString(trinkets, languageCode);
			return new ButtonItem(this, text);
		}

		/// <summary>
		/// Lists the names from the hide condition, the caption and the visibility condition in
		/// that order, without removing duplicates.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (var name in this.ConditionToHideTemplate.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.TextTemplate.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.VisibilityCondition.GetNamesOfUsedVariables())
			{
				yield return name;
			}
		}

		public ButtonItemTemplate(ButtonItemTemplateContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			this.TextTemplate = container.Text;
			this.IsAlwaysEnabled = container.IsAlwaysEnabled;
			this.IsDefault = container.IsDefault;
			this.VisibilityCondition = container.VisibilityCondition;
			this.ExitId = container.ExitId;
		}
	}
}
