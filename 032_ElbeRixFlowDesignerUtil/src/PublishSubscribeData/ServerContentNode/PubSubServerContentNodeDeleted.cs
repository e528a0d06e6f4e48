/*
 * Empty type with no data; only the type itself tells anything.
 */
namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.ServerContentNode
{
	public class PubSubServerContentNodeDeleted
	{
		public PubSubServerContentNodeDeleted()
		{
		}
	}
}
