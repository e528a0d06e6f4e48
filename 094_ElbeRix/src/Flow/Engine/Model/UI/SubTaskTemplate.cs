using System;
using System.Linq;

using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	/// <summary>
	/// Describes a possible sub task.
	/// </summary>
	public abstract class SubTaskTemplate
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SubTaskTemplate"/> class.
		/// </summary>
		/// <param name="text">The text of the possible sub task.</param>
		/// <param name="workflowVersion">The guid.</param>
		public SubTaskTemplate(LocalizedTemplateString text, Guid workflowVersion, string iconString,
			VariableMappingCollection startVariableMappings)
		{
			Text = text;
			WorkflowVersion = workflowVersion;
			IconString = iconString;
			StartVariableMappings = startVariableMappings;
		}

		/// <summary>
		/// Gets the text of the possible sub task.
		/// </summary>
		public LocalizedTemplateString Text { get; private set; }


		/// <summary>
		/// Gets the guid to identify the workflow.
		/// </summary>
		public Guid WorkflowVersion { get; private set; }

		/// <summary>
		/// Stored and packed as given, without being checked.
		/// </summary>
		public string IconString { get; private set; }

		public VariableMappingCollection StartVariableMappings { get; private set; }

		/// <summary>
		/// Packs this template.
		/// </summary>
		/// <param name="packingContext">The packing context.</param>
		/// <returns></returns>
		protected PackedSubTaskTemplate Pack(PackingContext packingContext)
		{
			return new PackedSubTaskTemplate
			{
				StartVariableMappings = Packer.PackMany(StartVariableMappings.Cast<ICanBePacked>(), packingContext),
				Text = packingContext.Pack(Text),
				WorkflowVersion = WorkflowVersion.ToString(),
				IconString = IconString
			};
		}

		/// <summary>
		/// Unpacks the specified packed object.
		/// </summary>
		/// <param name="packed">The packed.</param>
		/// <returns></returns>
		public SubTaskTemplate(PackedSubTaskTemplate packed, PackingContext context)
		{
			// A new collection is filled from the unpacked mappings, so StartVariableMappings is
			// never null after unpacking. The main constructor stores whatever it is given, and
			// Pack then enumerates it.
			this.StartVariableMappings = new VariableMappingCollection
				{
					Unpacker.UnpackMany<VariableMapping>(packed.StartVariableMappings, context)
				};

			this.Text = Unpacker.Unpack<LocalizedTemplateString>(packed.Text, context);
			this.WorkflowVersion = ParseAssistant.ParseGuid((string)packed.WorkflowVersion);
			this.IconString = packed.IconString;
		}

		/// <summary>
		/// Creates an instance of the <see cref="SubTask"/> class.
		/// </summary>
		/// <param name="trinkets">The trinkets.</param>
		/// <param name="languageCode">The language code.</param>
		/// <returns>
		/// The sub task.
		/// </returns>
		public abstract SubTask Create(ITrinketSpace trinkets, string languageCode);

	} // end of class //////////////////////////////////////
} // end of namespace ///////////////////////////////////
