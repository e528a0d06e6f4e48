/*
 * Row type for DBUserRole, each row pairing a login with a role name under an auto-incremented Id.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBUserRole")]
	public class UserRoleRecord {
		/// <summary>
		/// Stores the login as given, without the upper-casing the other user records apply.
		/// </summary>
		public UserRoleRecord(string login, string role) {
			Login = login;
			Role = role;
		}

		public UserRoleRecord() { }

		[PrimaryKey, AutoIncrement] public int Id { get; set; }
		[Indexed] public string Login { get; set; }

		public string Role { get; set; }
	}
}
