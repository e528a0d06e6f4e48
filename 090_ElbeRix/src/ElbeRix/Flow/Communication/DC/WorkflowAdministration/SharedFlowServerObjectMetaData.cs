/*
 * Holds the descriptive data of a server object: name, folder, a string dictionary of application
 * metadata, public property descriptions, a deleted flag, the object type, a predefined input and
 * an output type.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectMetaData
    {
        /// <summary>
        /// Only ApplicationMetaData starts non-null, as an empty dictionary. PublicProperties and
        /// PredefinedWorkflowInput stay null.
        /// </summary>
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
        
        public SharedWorkflowOutputType WorkflowOutputType { get; set; }
    }
}
