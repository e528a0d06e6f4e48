/*
 * Models a workflow step that shows a fixed set of read-only interaction item templates with an
 * icon name and a background color index, and leads on through one connection. It can be built
 * directly, from its packed form, or from a container, and Pack writes back the same three fields
 * on top of the single-connection data. At run time CreateInstance turns each template into an
 * interaction item and wraps them with the icon and color in a PinnedStepInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
	public class PinnedStep : SingleConnectionStep, ICanBePacked, IContainInteractionItemTemplates, ITypeConvertable
	{
		private readonly InteractionItemTemplate[] itemTemplates;

		public PinnedStep(
				Workflow workflow,
				IEnumerable<InteractionItemTemplate> itemTemplates,
				string iconStringName,
				int backgroundColorIndex,
				IEnumerable<DataNode> dataSources)
			: base(workflow, dataSources)
		{
			// The input is read into an array once, so the read-only check and the stored
			// templates see the same items even if the sequence is lazy.
			InteractionItemTemplate[] templatesArray = itemTemplates.ToArray();
			// A single editable template rejects the whole step; an empty template list passes.
			if (templatesArray.Any(i => !i.IsReadOnly)) {
				throw new ProgrammerSanityException("Pinned steps can only contain read-only items.");
			}

			this.itemTemplates = templatesArray;
			IconStringName = iconStringName;
			BackgroundColorIndex = backgroundColorIndex;
		}

		public string IconStringName { get; set; }
		
		internal int BackgroundColorIndex { get; set; }

		public IEnumerable<InteractionItemTemplate> InteractionItemTemplates => this.itemTemplates;

		protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			// One filing assistant and one habitat are shared by every item created for this
			// instance.
			FilingAssistant assistant = new FilingAssistant(runtimeContext.Treasurer);
			InteractionItemHabitat habitat = new InteractionItemHabitat(assistant, this);
			IEnumerable<InteractionItem> items =
				await InteractionItemTemplates.SelectAsync(i => i.Create(trinkets, runtimeContext.LanguageCode, habitat));
			return new PinnedStepInstance(this, items, IconStringName, BackgroundColorIndex);
		}

		public InteractionItemTemplate FindInteractionItemTemplate(Guid identity)
		{
			// If several templates share an identity, the first match is returned.
			InteractionItemTemplate item = this.InteractionItemTemplates.FirstOrDefault(i => i.Identity == identity);
			if (item == null) {
				throw new ProgrammerSanityException(
					"The item with the given ID does not exist on the user step.");
			}
			return item;
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// Names from all templates are joined without removing duplicates; a null array yields
			// no names.
			return this.itemTemplates?.SelectMany(item => item.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>();
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPinnedStep()
			{
				InteractionItems = Packer.PackMany(InteractionItemTemplates.Cast<ICanBePacked>(), packingContext),
				IconStringName = IconStringName,
				BackgroundColorIndex = BackgroundColorIndex.ToString()
			}.WithParent(PackSingleConnectionStep(packingContext));
		}

		public PinnedStep(PackedPinnedStep packed, PackingContext context)
			: base(packed.Parent, context)
		{
			// The workflow must already be on the packing context, because the item templates are
			// unpacked against it.
			Workflow workflow = context.Peek<Workflow>();
			this.itemTemplates = Unpacker.UnpackMany<InteractionItemTemplate, Workflow>(packed.InteractionItems, context, workflow).ToArray();

			IconStringName = packed.IconStringName;

			// An explicit index wins over a hex color; for example, index "3" gives 3 even when
			// BackgroundColor is also set, and a color that the default theme does not know gives
			// -1.
			if (packed.BackgroundColorIndex != null)
			{
				BackgroundColorIndex = int.Parse(packed.BackgroundColorIndex);
			}
			else if (packed.BackgroundColor != null)
			{
				BackgroundColorIndex = SharedTheme.DefaultTheme.IndexForHexCodeOrDefault(packed.BackgroundColor, -1);
			}
			else
			{
				// With neither value packed, the index is -1.
				BackgroundColorIndex = -1;
			}
		}

		public PinnedStep(PinnedStepStepContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			this.itemTemplates = container.InteractionItemTemplates.ToArray();
			IconStringName = container.IconStringName;
			BackgroundColorIndex = container.BackgroundColorIndex;
		}
	}
}
