using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
	/// <summary>
	///		Instances of this class represent Shared RoleTrees
	/// </summary>
	public class SharedRoleTree
	{
		/// <summary>
		/// No field has an initializer, so a new instance has null strings, false and a null Roles
		/// list until the caller sets them.
		/// </summary>
		private string name;
		private string displayName;
		private bool inheritChildren;
		private List<SharedRole> roles;

		/// <summary>
		/// Group Name (ID)
		/// </summary>
		[ElbeRix.Framework.FriendlyName("Group ID")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}


		/// <summary>
		/// Group Name (DisplayName)
		/// </summary>
		[ElbeRix.Framework.FriendlyName("Group Name")]
		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}


		/// <summary>
		/// Inherit Group Members
		/// </summary>
		[ElbeRix.Framework.FriendlyName("Inherit Children")]
		public bool InheritChildren
		{
			get { return inheritChildren; }
			set { inheritChildren = value; }
		}
		
		/// <summary>
		/// List of assigned roles
		/// </summary>
		public List<SharedRole> Roles
		{
			// Returns the stored list itself; changes made through it show up in this tree, and it
			// is null unless it was assigned.
			get { return roles; }
			set { roles = value; }
		}

		/// <summary>
		/// ToString is overridden to provide valuable information in the Windows Framework.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns null when DisplayName was never set, so callers that print the result must
			// handle that case.
			return DisplayName;
		}
	}
}
