/*
 * Holds a tab's id, code, title, description and internal name.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class TabBaseViewModel
	{
		public Int32 Id { get; set; }

		public Guid Code { get; set; }

		public String Title { get; set; }

		public String Description { get; set; }

		public String InternalName { get; set; }

		public override string ToString()
		{
			// Returns InternalName, which may be null.
			return InternalName;
		}
	}
}
