/*
 * Row type for DBUserProperty holding one custom property value for one user, built from a
 * SharedCustomUserProperty.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBUserProperty")]
	public class UserPropertyRecord {
		/// <summary>
		/// FromDomain copies prop.Id into this auto-increment key, so the row identity travels with
		/// the domain object.
		/// </summary>
		[PrimaryKey, AutoIncrement] public int Id { get; set; }

		public string Name { get; set; }

		[Indexed] public string Login { get; set; }

		public SharedCustomPropertyType Type { get; set; }

		public string Value { get; set; }

		/// <summary>
		/// Login is upper-cased here, the same way the other login columns are stored.
		/// </summary>
		public static UserPropertyRecord FromDomain(SharedCustomUserProperty prop) {
			return new UserPropertyRecord {
				Id = prop.Id,
				Name = prop.Name,
				Login = prop.Login.ToUpper(),
				Type = prop.Type,
				Value = prop.Value
			};
		}
	}
}
