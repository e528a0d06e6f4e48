/*
 * Carries one workflow publication: its designer header, a publish message, the workflow and its
 * connector task collection as serialized strings, and a string dictionary of publication
 * metadata.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectPublication
    {
        public SharedDesignerWorkflowHeader WorkflowHeader { get; set; }
        
        public string PublishMessage { get; set; }

        public string SerializedWorkflow { get; set; }
        
        public string SerializedConnectorTaskCollection { get; set; }
        
        public Dictionary<string, string> PublicationMetaData { get; set; }
    }
}
