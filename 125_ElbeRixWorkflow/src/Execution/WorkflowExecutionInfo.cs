/*
 * Carries one execution's workflow and execution ids, workflow and display names, end-of-workflow
 * and forward-only flags, and the current and available language codes.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Execution
{
	[Serializable]
    public class WorkflowExecutionInfo
    {
        public Guid WorkflowId { get; set; }
        public Guid ExecutionId { get; set; }
        public String WorkflowName { get; set; }
        public bool EndOfWorkflow { get; set; }
        public String LanguageCode { get; set; }
        public List<String> LanguageCodes { get; set; }
        public bool ForwardOnly { get; set; }
        public String DisplayName { get; set; }
    }
}
