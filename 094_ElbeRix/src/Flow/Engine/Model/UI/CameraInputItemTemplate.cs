/*
 * Describes a camera input item whose prompt is resolved for the current language and trinkets
 * when the runtime CameraInputItem is created. Its output is a simple variable named after
 * OutputVariableName. Packing stores only the prompt on top of the base data, and unpacking goes
 * through the static Unpack method because the matching constructor is private.
 */
using ElbeRix.Flow.Engine.Model.Steps;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class CameraInputItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{

		public CameraInputItemTemplate(string outputVariableName, LocalizedTemplateString prompt)
			: base(outputVariableName)
		{
			// A null prompt is replaced by the empty localized string, so Create can resolve it
			// without a null check.
			Prompt = prompt ?? LocalizedTemplateString.Empty;
		}


		internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			return new CameraInputItem(this, 
				Prompt.ResolveToString(trinkets, languageCode), habitat);
		}

		public LocalizedTemplateString Prompt { get; private set; }

		#region implementation of IVariableProvider

		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(OutputVariableName);
		}

		#endregion

		#region packing

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCameraInputItemTemplate()
			{
				Prompt = packingContext.Pack(Prompt)
			}.WithParent(base.Pack(packingContext));
		}

		private CameraInputItemTemplate(PackedCameraInputItemTemplate packed, PackingContext context)
			: base(packed.Parent, context)
		{
			Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
		}

		/// <summary>
		/// This is the only way to reach the private packed constructor from outside the class.
		/// </summary>
		public static CameraInputItemTemplate Unpack(PackedCameraInputItemTemplate packed, PackingContext context)
		{
			return new CameraInputItemTemplate(packed, context);
		}

		#endregion
	}
}
