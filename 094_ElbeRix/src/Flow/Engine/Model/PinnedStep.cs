/*
 * Models a workflow step that holds read-only interaction item templates, an icon name and a
 * background color index. At run time, CreateInstance turns each template into an item and hands
 * the items to a PinnedStepInstance. Pack writes the templates, the icon name and the index, with
 * the index as a string. The unpacking constructor reverses this and reads the color in a fixed
 * order of precedence. The step reports no used variables.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// A step that has no token to send or no token to return and
	/// which pins read-only display items to the workflow but does not
	/// exert control towards the workflow.
	/// </summary>
	public class PinnedStep : SingleConnectionStep, ICanBePacked, IContainInteractionItemTemplates
	{
		/// <summary>
		/// Set once by either constructor; the creating constructor only accepts templates whose
		/// IsReadOnly is true.
		/// </summary>
		readonly InteractionItemTemplate[] itemTemplates;
		int BackgroundColorIndex { get; set; }


		#region Creation

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public PinnedStep(Workflow workflow, IEnumerable<InteractionItemTemplate> itemTemplates, string iconStringName, int backgroundColorIndex )
			:base (workflow)
		{
			// Materializes the sequence once, so the read-only check and the stored array see the
			// same items; a writable template throws before any field is assigned.
			var itemTemplatesArr = itemTemplates.ToArray();
			if (itemTemplatesArr.Any(i => !i.IsReadOnly))
				throw new ProgrammerSanityException("Pinned steps can only contain read-only items.");

			this.itemTemplates = itemTemplatesArr;
			IconStringName = iconStringName;
			BackgroundColorIndex = backgroundColorIndex;
		}
		#endregion


		public string IconStringName { get; set; }

		public IEnumerable<InteractionItemTemplate> InteractionItemTemplates
		{
			get { return itemTemplates; }
		}


		/// <summary>
		/// Implementation of base.
		/// </summary>
		public override WorkflowStepInstance CreateInstance( ITrinketSpace trinkets, IExecutionContext runtimeContext )
		{
			// One filer and one habitat are built per instance and shared by every item created
			// from this step's templates.
			FilingAssistant filer = new FilingAssistant(runtimeContext.Treasurer);
			InteractionItemHabitat habitat = new InteractionItemHabitat(filer, this);

			// Select is lazy, so items are created only when the sequence is enumerated, using the
			// trinkets and language code captured here.
			IEnumerable<InteractionItem> pinnedItems = InteractionItemTemplates.Select(i => i.Create(trinkets, runtimeContext.LanguageCode, habitat));

			return new PinnedStepInstance(this, pinnedItems, IconStringName, BackgroundColorIndex);
		}


		public InteractionItemTemplate FindInteractionItemTemplate(Guid identity)
		{
			// Returns the first template whose Identity matches; an unknown ID throws, so callers
			// never receive null.
			InteractionItemTemplate itemOrNull = this.InteractionItemTemplates.FirstOrDefault(i => i.Identity == identity);
			if (itemOrNull == null)
				throw new ProgrammerSanityException("The item with the given ID does not exist on the user step.");
			return itemOrNull;
		}


		/// <summary>
		/// Implementation of base.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}


		public PackingContainer Pack( PackingContext packingContext )
		{
			// The index is stored as a decimal string, for example 3 becomes "3", and the
			// unpacking constructor parses it back.
			return new PackedPinnedStep
			{
				InteractionItems = Packer.PackMany(itemTemplates.Cast<ICanBePacked>(), packingContext),
				IconStringName = IconStringName,
				BackgroundColorIndex = BackgroundColorIndex.ToString()
			}.WithParent(this.PackSingleConnectionStep(packingContext));
		}


		public PinnedStep(PackedPinnedStep packed, PackingContext context)
			:base(packed.Parent, context)
		{
			// The workflow taken from the packing context is passed to each template's unpacking.
			Workflow workflow = context.Peek<Workflow>();
			itemTemplates = Unpacker.UnpackMany<InteractionItemTemplate, Workflow>(packed.InteractionItems, context, workflow).ToArray();
			IconStringName = packed.IconStringName;
			// A packed index string wins and goes through Int32.Parse; otherwise a BackgroundColor
			// hex code is mapped through the default theme, giving -1 if it has no index; with
			// neither value present the index is -1.
			BackgroundColorIndex =
				packed.BackgroundColorIndex != null ?
					Int32.Parse(packed.BackgroundColorIndex) :
				packed.BackgroundColor != null ?
					SharedTheme.DefaultTheme.IndexForHexCodeOrDefault(packed.BackgroundColor, -1) :
				-1;
		}
	}
}
