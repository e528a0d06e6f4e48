/*
 * Lets a field carry an issue number string, readable afterwards through IssueNumber.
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
