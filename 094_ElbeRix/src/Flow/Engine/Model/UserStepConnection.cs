/*
 * Represents one labelled exit from a UserStep to a target step, with an optional condition
 * template and a default flag. ShouldBeVisible decides for a given trinket space whether the exit
 * is offered. Pack stores the target as an identity string. Unpack resolves that string through
 * the Workflow on top of the packing context, so that workflow and its steps must be available
 * when connections are unpacked.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// Defines the allowed exits from a UserStep workflow step.
	/// </summary>
	public class UserStepConnection : Connection, ICanBePacked
	{
		/// <summary>
		/// No condition and not default, so this exit is always visible.
		/// </summary>
		public UserStepConnection(LocalizedTemplateString text, WorkflowStep target) : this(text, null, target, false)
		{}

		public UserStepConnection(LocalizedTemplateString text, TemplateString condition, WorkflowStep target,
			bool isDefault) : base(target)
		{
			Condition = condition;
			Text = text;
			IsDefault = isDefault;
		}

		internal bool ShouldBeVisible(ITrinketSpace trinkets)
		{
			// A null or empty condition means visible. Otherwise the condition must evaluate
			// truthy against the trinkets.
			return TemplateString.IsNullOrEmpty(Condition) || Condition.IsTruthy(trinkets);
		}

		public LocalizedTemplateString Text { get; private set; }
		public TemplateString Condition { get; private set; }

		public bool IsDefault { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			// A null Condition stays null through IfNotNull, and the target is kept only as its
			// identity.
			return new PackedUserStepConnection
			       	{
			       		Condition = Condition.IfNotNull(c => c.ToString()),
			       		Target = Target.Identity.ToString(),
			       		Text = Packer.Pack(Text, packingContext),
			       		IsDefault = IsDefault
			       	};
		}

		public static UserStepConnection Unpack(PackedUserStepConnection packed, PackingContext packingContext)
		{
			// The target Guid is parsed and looked up with FindWorkflowStep on the workflow from
			// Peek.
			return new UserStepConnection(Unpacker.Unpack<LocalizedTemplateString>(packed.Text, packingContext), 
				packed.Condition.IfNotNull(x => x.Value), 
				packingContext.Peek<Workflow>().FindWorkflowStep(System.ParseAssistant.ParseGuid(packed.Target)), 
				packed.IsDefault);
		}
	}
}
