/*
 * Metadata for a server object. The constructor creates only the ApplicationMetaData dictionary.
 * PublicProperties and PredefinedWorkflowInput stay null until they are set.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectMetaData
    {
        public SharedFlowServerObjectMetaData()
        {
            ApplicationMetaData = new Dictionary<string, string>();
        }

        public string Name { get; set; }
        public Guid FolderIdentifier { get; set; }
        public Dictionary<string, string> ApplicationMetaData { get; set; }
        public List<SharedPublicPropertyDescription> PublicProperties { get; set; }
        public bool Deleted { get; set; }
        public ServerObjectType Type { get; set; }
        public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }
    }
}
