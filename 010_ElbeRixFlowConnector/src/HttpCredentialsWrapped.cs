/*
 * User name, password and domain for HTTP access. The user shows as "User" and the password is
 * marked for masking.
 */
using System.ComponentModel;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Connector
{
	public class HttpCredentialsWrapped
	{
		[DisplayName("User")]
		[FriendlyName("User")]
		public string UserName { get; set; }
		[PasswordPropertyText(true)]
		public string Password { get; set; }
		public string Domain { get; set; }
	}
}
