/*
 * Tells whether something is being created new or reloaded; data node execution passes it through.
 */
namespace ElbeRix.Flow.Engine
{
	public enum CreationType
	{
		New,
		Reloading
	}
}
