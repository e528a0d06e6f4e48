/*
 * Holds a sub-task's ReloadMergeStrategy and a Parent link to the output sub-task settings. The
 * strategy property is get-only, and Parent has a private setter.
 */
namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class ItemCreationSubTaskTemplateContainer
	{
		public ItemCreationSubTaskTemplateContainer(OutputSubTaskTemplateContainer parent, ReloadMergeStrategy reloadMergeStrategy)
		{
			Parent = parent;
			ReloadMergeStrategy = reloadMergeStrategy;
		}

		public OutputSubTaskTemplateContainer Parent
		{
			get;
			private set;
		}

		public ReloadMergeStrategy ReloadMergeStrategy
		{ get; }
	}
}
