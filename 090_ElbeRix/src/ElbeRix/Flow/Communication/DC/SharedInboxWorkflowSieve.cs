/*
 * Defines one inbox sieve for a single workflow identity. It holds a sieve type, an optional
 * header of the current version, and localized title and description templates. It also holds four
 * expression strings, for filter, importance, starring and time stamp, which are kept as text only
 * and not evaluated here.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedInboxWorkflowSieve
    {
        public Guid Identifier { get; set; }
        public SieveType Type { get; set; }
        public Guid WorkflowIdentity { get; set; }
        public SharedWorkflowHeader CurrentVersionHeaderOrNull { get; set; }
        public SharedMultilanguageString TitleTemplate { get; set; }
        public SharedMultilanguageString DescriptionTemplate { get; set; }
        public string FilterExpression { get; set; }
        public string ImportanceExpression { get; set; }
        public string StarringExpression { get; set; }
        public string TimeStampExpression { get; set; }
    }
}
