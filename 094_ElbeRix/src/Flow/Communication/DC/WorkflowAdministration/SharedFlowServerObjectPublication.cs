/*
 * A publication bundle: a designer workflow header, a publish message, a workflow and connector
 * tasks as serialized strings, and string metadata. It has no constructor, so everything starts
 * null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectPublication
    {
        public SharedDesignerWorkflowHeader WorkflowHeader { get; set; }
        public String PublishMessage { get; set; }
        public String SerializedWorkflow { get; set; }
        public String SerializedConnectorTaskCollection { get; set; }
        public Dictionary<string,string> PublicationMetaData { get; set; }
     }
}
