/*
 * Pairs a system name with a user name, both held as plain strings.
 */
namespace ElbeRix.Flow.Communication.DC
{
	public class SharedSystemUser
	{
		public string System { get; set; }
		
		public string User { get; set; }
	}
}
