/*
 * Immutable record of one failed login: the login, the IP address and the UTC time of the attempt.
 * A null login or address throws ArgumentNullException.
 */
using System;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerLoginFailureRecord
	{
		public ServerLoginFailureRecord(string login, string ipAddress, DateTime timeOfAttemptUTC)
		{
			Login = login ?? throw new ArgumentNullException(nameof(login));
			IpAddress = ipAddress ?? throw new ArgumentNullException(nameof(ipAddress));
			TimeOfAttemptUTC = timeOfAttemptUTC;
		}

		public string Login { get; }
		public string IpAddress { get; }
		public DateTime TimeOfAttemptUTC { get; }

	}
}
