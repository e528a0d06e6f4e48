/*
 * Middle level of the item chain. It holds an input item's output variable name and
 * ReloadMergeStrategy and links through Parent to the interaction-level settings. The input item
 * containers in this folder point their own Parent here.
 */
namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class InputInteractionItemTemplateContainer
	{

		public InputInteractionItemTemplateContainer(string outputVariableName, ReloadMergeStrategy reloadMergeStrategy, InteractionItemTemplateContainer parent)
		{
			OutputVariableName = outputVariableName;
			ReloadMergeStrategy = reloadMergeStrategy;
			Parent = parent;
		}

		public string OutputVariableName
		{
			get;
			private set;
		}
		
		public ReloadMergeStrategy ReloadMergeStrategy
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
