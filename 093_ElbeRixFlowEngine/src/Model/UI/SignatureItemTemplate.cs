/*
 * Describes a signature capture field whose result goes into one scalar output variable. Create
 * resolves the prompt for the requested language, evaluates the hide condition and builds a
 * SignatureItem. Packed data comes back only through the static Unpack, which calls the private
 * packed constructor. The container constructor copies the converted prompt.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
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
	public class SignatureItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
	{
		public SignatureItemTemplate(string outputVariableName, LocalizedTemplateString prompt, ReloadMergeStrategy reloadMergeStrategy) : base(outputVariableName, reloadMergeStrategy)
		{
			// A null prompt becomes LocalizedTemplateString.Empty, so Create and
			// GetNamesOfUsedVariables can use Prompt without null checks.
			this.Prompt = prompt ?? LocalizedTemplateString.Empty;
		}

		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			string prompt = await this.Prompt.ResolveToString(trinkets, languageCode);
			bool isHidden = await ConditionToHideTemplate.IsTruthy(trinkets);
			return new SignatureItem(this, prompt, isHidden, habitat);
		}

		public LocalizedTemplateString Prompt { get; private set; }

		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(this.OutputVariableName);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (string item in ConditionToHideTemplate.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in Prompt.GetNamesOfUsedVariables()) yield return item;
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			// Only the prompt is packed at this level; everything the base class holds goes in the
			// parent produced by base.Pack.
			return new PackedSignatureItemTemplate
			{
				Prompt = packingContext.Pack(this.Prompt)
			}.WithParent(base.Pack(packingContext));
		}

		private SignatureItemTemplate(PackedSignatureItemTemplate packed, PackingContext context) : base(packed.Parent, context)
		{
			this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
		}

		internal SignatureItemTemplate(SignatureItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			this.Prompt = container.Prompt;
		}

		public static SignatureItemTemplate Unpack(PackedSignatureItemTemplate packed, PackingContext context)
		{
			return new SignatureItemTemplate(packed, context);
		}
	}
}
