/*
 * Describes an object on the flow server by metadata, identifier, a version list with a separate
 * total count, current editor, scheduled flag and package identifier.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObject
    {
        public SharedFlowServerObjectMetaData MetaData { get; set; }
        public Guid Identifier { get; set; }
        public List<SharedFlowServerObjectVersion> Versions { get; set; }
        /// <summary>
        /// Stored independently of Versions and not derived from it, so the list may hold fewer
        /// entries than this count.
        /// </summary>
        public int TotalVersionCount { get; set; }
        public string CurrentEditor { get; set; }

        public bool Scheduled { get; set; }
        
        public Guid ApplicationPackageId { get; set; }

        /// <summary>
        /// Only MetaData is created here; Versions stays null.
        /// </summary>
        public SharedFlowServerObject()
        {
            MetaData = new SharedFlowServerObjectMetaData();
        }

        /// <summary>
        /// Builds the metadata from name, type and folder. The initializer replaces the dictionary
        /// made by the metadata constructor with another empty one, and Versions stays null.
        /// </summary>
        public SharedFlowServerObject(Guid identifier, string name, Guid folderIdentifier, ServerObjectType type)
        {
            Identifier = identifier;
            MetaData = new SharedFlowServerObjectMetaData
            {
                Name = name,
                Type = type,
                FolderIdentifier = folderIdentifier,
                ApplicationMetaData = new Dictionary<string, string>()
            };
        }
    }
}
