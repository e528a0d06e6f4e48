/*
 * Attribute that stores one workflow type name, fixed at construction.
 */
using System;

namespace ElbeRix.Flow.Designer.Util
{
	public class FilterByWorkflowTypeAttribute : Attribute
	{
		public string TypeName { get; private set;}

		public FilterByWorkflowTypeAttribute(string type)
		{
			TypeName = type;
		}
	}
}
