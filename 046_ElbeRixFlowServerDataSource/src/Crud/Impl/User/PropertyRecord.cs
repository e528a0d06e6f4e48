using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBProperty")]
	public class PropertyRecord {
		/// <summary>
		/// Name alone is the key, so two properties that differ only in Scope or Type cannot both
		/// be stored.
		/// </summary>
		[PrimaryKey] public string Name { get; set; }
		public SharedCustomPropertyType Type { get; set; }
		public string Columns { get; set; }
		public SharedCustomPropertyScope Scope { get; set; }
		public string Value { get; set; }

		public static PropertyRecord FromDomain(SharedCustomProperty prop) {
			return new PropertyRecord {
				Name = prop.Name,
				Type = prop.Type,
				Columns = prop.Columns,
				Scope = prop.Scope,
				Value = prop.Value
			};
		}

		public SharedCustomProperty ToDomain() {
			return new SharedCustomProperty(Name, Type, Columns, Scope, Value);
		}
	}
}
