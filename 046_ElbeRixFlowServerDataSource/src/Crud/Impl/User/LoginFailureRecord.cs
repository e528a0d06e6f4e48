/*
 * Row type for DBLoginFailureRecord storing one failed login attempt, converted to and from
 * ServerLoginFailureRecord.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBLoginFailureRecord")]
	public class LoginFailureRecord {
		/// <summary>
		/// The auto-incremented key gives each attempt its own row, even for the same login at the
		/// same time.
		/// </summary>
		[PrimaryKey, AutoIncrement] public int Id { get; set; }

		[Indexed] public string Login { get; set; }

		public string RequesterIPAddress { get; set; }

		public DateTime TimeOfAttemptUTC { get; set; }

		public ServerLoginFailureRecord ToDomain() {
			return new ServerLoginFailureRecord(Login, RequesterIPAddress, TimeOfAttemptUTC);
		}

		public static LoginFailureRecord FromDomain(ServerLoginFailureRecord record) =>
			new LoginFailureRecord {
				Login = record.Login.ToUpper(),
				RequesterIPAddress = record.IpAddress,
				TimeOfAttemptUTC = record.TimeOfAttemptUTC
			};
	}
}
