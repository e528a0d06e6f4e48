#if !WINRT
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model
{
	public class WorkflowMetadata : ICanBePacked
	{
		public WorkflowMetadata(LocalizedTemplateString title, LocalizedTemplateString description, LocalizedTemplateString category, string themeColor, string iconIdentifier)
		{
			Title = title;
			Description = description;
			Category = category;	
			ThemeColor = themeColor;
			IconIdentifier = iconIdentifier;
		}

		public LocalizedTemplateString Title { get; private set; }
		public LocalizedTemplateString Description { get; private set; }

		public LocalizedTemplateString Category { get; private set; }

		public string ThemeColor { get; set; }

		public string IconIdentifier { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedWorkflowMetadata
			{
				Title = Packer.Pack(Title, packingContext),
				Description = Packer.Pack(Description, packingContext),
				ThemeColor = ThemeColor,
				IconIdentifier = IconIdentifier,
				Category = Packer.Pack(Category, packingContext)
			};
		}

		public WorkflowMetadata(PackedWorkflowMetadata packed, PackingContext packingContext)
		{
			Title = packed.Title.Unpack<LocalizedTemplateString>(packingContext);
			Description = packed.Description.Unpack<LocalizedTemplateString>(packingContext);
			ThemeColor = packed.ThemeColor;
			IconIdentifier = packed.IconIdentifier;
			Category = packed.Category.Unpack<LocalizedTemplateString>(packingContext);
		}
	}
}
#endif
