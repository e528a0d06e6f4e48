/*
 * Pairs an integer id with an environment name and has no behaviour of its own.
 */
namespace ElbeRix.Flow.Server.DC
{
	public class ServerEnvironment
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
