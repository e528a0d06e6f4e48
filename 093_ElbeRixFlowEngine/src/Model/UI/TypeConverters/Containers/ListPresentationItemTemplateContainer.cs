/*
 * Holds a list presentation item's settings: a localized prompt, a ListRowTemplate and a
 * VariableUsage source. Parent joins the interaction level directly rather than the input level,
 * so this item has no output variable name.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class ListPresentationItemTemplateContainer
	{
		public ListPresentationItemTemplateContainer(LocalizedTemplateString prompt, ListRowTemplate rowTemplate, VariableUsage source, InteractionItemTemplateContainer parent)
		{
			Prompt = prompt;
			RowTemplate = rowTemplate;
			Source = source;
			Parent = parent;
		}
		
		public LocalizedTemplateString Prompt
		{
			get;
			private set;
		}

		public ListRowTemplate RowTemplate
		{
			get;
			private set;
		}
		
		public VariableUsage Source
		{
			get;
			private set;
		}

		public InteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
	}
}
