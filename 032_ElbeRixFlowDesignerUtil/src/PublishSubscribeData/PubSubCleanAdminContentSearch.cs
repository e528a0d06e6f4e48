/*
 * Has no fields or properties, so only its type carries meaning.
 */
namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData
{
	public class PubSubCleanAdminContentSearch
	{
		public PubSubCleanAdminContentSearch()
		{
		}
	}
}
