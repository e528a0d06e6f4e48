/*
 * Defines an inbox sieve for a workflow with these fields: identifier and type, workflow identity,
 * an optional current version header, and title and description templates. It also holds string
 * expressions for filtering, importance, starring and time stamp.
 */
using System;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedInboxWorkflowSieve {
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
