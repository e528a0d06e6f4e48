/*
 * Row type for DBRole holding one role keyed by its path, together with the tree and parent it
 * sits under.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User {
	[Table("DBRole")]
	public class RoleRecord {
		[PrimaryKey] public string Name { get; set; }
		public string DisplayName { get; set; }
		public string RoleParent { get; set; }
		public string RoleTree { get; set; }

		/// <summary>
		/// RoleParent and RoleTree are not carried into SharedRole; they are only available from
		/// the record's own fields.
		/// </summary>
		public SharedRole ToDomain() {
			return new SharedRole {Path = Name, DisplayName = DisplayName};
		}

		/// <summary>
		/// The role's Path is stored as Name, while tree and parent come from the caller rather
		/// than from the role.
		/// </summary>
		internal static RoleRecord FromDomain(SharedRole r, string tree, string parent) {
			return new RoleRecord {Name = r.Path, DisplayName = r.DisplayName, RoleTree = tree, RoleParent = parent};
		}
	}
}
