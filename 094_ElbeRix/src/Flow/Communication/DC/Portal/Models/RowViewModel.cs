/*
 * A row is a string-keyed dictionary of object values and adds no members.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class RowViewModel : Dictionary<String, Object>
	{
		public RowViewModel() { }
	}
}
