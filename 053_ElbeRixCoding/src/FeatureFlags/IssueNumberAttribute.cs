/*
 * Attaches a free-form issue string to an enum member or other field.
 */
using System;

namespace ElbeRix.Coding.FeatureFlags
{
	[AttributeUsage(AttributeTargets.Field)]
	public class IssueNumberAttribute : Attribute
	{
		public IssueNumberAttribute(string issueNumber)
		{
			IssueNumber = issueNumber;
		}

	    public string IssueNumber { get; private set; }
	}
}
