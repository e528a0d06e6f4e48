/*
 * Holds a domain, user name and password together as one settable credential record.
 */
namespace ElbeRix.Flow.Common
{
	public class Credential
	{
		public string Domain
		{
			get;
			set;
		}
		public string UserName
		{
			get;
			set;
		}
		public string Password
		{
			get;
			set;
		}
	}
}
