/*
 * Describes one table column by code, description, hidden flag and native type.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class HeaderViewModel
	{
		public String ColumnCode { get; set; }
		public String ColumnDescription { get; set; }
		public Boolean Hidden { get; set; }
		public String NativeType { get; set; }
		public HeaderViewModel() { }
		/// <summary>
		/// Leaves NativeType null; set it separately when needed.
		/// </summary>
		public HeaderViewModel(String colCode, String desc, Boolean hidden)
		{
			this.ColumnCode = colCode;
			this.ColumnDescription = desc;
			this.Hidden = hidden;
		}
	}
}
