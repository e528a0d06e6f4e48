/*
 * Row type for DBRoleTree holding one role tree keyed by name. It is copied to and from
 * SharedRoleTree with the same three fields, so a round trip preserves them.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBRoleTree")]
	public class RoleTreeRecord {
		[PrimaryKey] public string Name { get; set; }

		public string DisplayName { get; set; }

		public bool InheritChildren { get; set; }

		public SharedRoleTree ToDomain() {
			return new SharedRoleTree {
				Name = Name,
				DisplayName = DisplayName,
				InheritChildren = InheritChildren
			};
		}

		/// <summary>
		/// Copies name, display name and the inheritance flag unchanged. Unlike the login-keyed
		/// records, it applies no upper-casing.
		/// </summary>
		public static RoleTreeRecord FromDomain(SharedRoleTree tree) {
			return new RoleTreeRecord {
				Name = tree.Name,
				DisplayName = tree.DisplayName,
				InheritChildren = tree.InheritChildren
			};
		}
	}
}
