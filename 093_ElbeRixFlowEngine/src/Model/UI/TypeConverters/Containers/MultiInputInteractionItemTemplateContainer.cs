/*
 * Holds only a Parent link to the interaction level; the sub-task list container points its own
 * Parent here.
 */
namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class MultiInputInteractionItemTemplateContainer
	{
		public MultiInputInteractionItemTemplateContainer(InteractionItemTemplateContainer parent)
		{
			Parent = parent;
		}
		public InteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
	}
}
