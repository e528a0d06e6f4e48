using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBUser")]
	public class UserRecord {
		/// <summary>
		/// FromDomain always upper-cases this key, so a lookup must upper-case the login to find
		/// the row.
		/// </summary>
		[PrimaryKey] public string Login { get; set; }

		public string FullName { get; set; }
		public int AccessLevel { get; set; }

		[Indexed] public string Group { get; set; }

		public int Type { get; set; }
		public string PasswordHash { get; set; }
		public bool Active { get; set; }
		public string Language { get; set; }
		public string Culture { get; set; }
		public string Email { get; set; }
		public bool AdSynced { get; set; }
		public int SyncSource { get; set; }
		public Guid VersionIdentifier { get; set; }
		public DateTime CreationDate { get; set; }
		public DateTime LastLogin { get; set; }
		public int NumberOfLogins { get; set; }
		public bool AdAuthenticate { get; set; }

		/// <summary>
		/// The three enums become ints here. The stored rows only keep their meaning while each
		/// enum member keeps its numeric value.
		/// </summary>
		public static UserRecord FromDomain(ServerUser user) =>
			new UserRecord {
				Login = user.Login.ToUpper(),
				FullName = user.FullName,
				Group = user.Group,
				SyncSource = (int) user.SyncSource,

				Type = (int) user.Type,
				AccessLevel = (int) user.AccessLevel,

				PasswordHash = user.PasswordHash,
				Active = user.Active,
				Language = user.Language,
				Culture = user.Culture,
				Email = user.Email,
				AdSynced = user.AdSynced,
				AdAuthenticate = user.AdAuthenticate,

				VersionIdentifier = user.VersionIdentifier,
				CreationDate = user.CreationDate,
				LastLogin = user.LastLogin,
				NumberOfLogins = user.NumberOfLogins
			};

		public ServerUser ToDomain() {
			// Enum.Parse on the number's string yields the same result as a direct cast. For
			// AccessLevel 3 it parses "3" and returns the member whose value is 3, or the unnamed
			// value 3 if no member has it.
			return new ServerUser(Login, FullName, (SharedUserType) Type,
				(SharedAccessLevel) Enum.Parse(typeof(SharedAccessLevel), AccessLevel.ToString()),
				(SharedSyncSource) SyncSource) {
				// Fields the constructor does not take are set here; Login, FullName and the three
				// enums went through the constructor.
				PasswordHash = PasswordHash,
				Group = Group,
				Active = Active,
				Language = Language,
				Culture = Culture,
				Email = Email,
				AdSynced = AdSynced,
				AdAuthenticate = AdAuthenticate,
				VersionIdentifier = VersionIdentifier,
				CreationDate = CreationDate,
				LastLogin = LastLogin,
				NumberOfLogins = NumberOfLogins
			};
		}
	}
}
