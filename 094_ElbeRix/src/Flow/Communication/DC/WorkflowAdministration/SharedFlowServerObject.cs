/*
 * A server object made of an identifier, a metadata block, an optional version list and a total
 * count, the current editor and a schedule flag. Both constructors create MetaData. Versions is
 * not created by either constructor and stays null until it is set.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObject
    {
        public SharedFlowServerObject()
        {
            MetaData = new SharedFlowServerObjectMetaData();
        }

        public SharedFlowServerObject(Guid identifier, string name, Guid folderIdentifier, ServerObjectType type)
        {
            Identifier = identifier;
            // The metadata constructor already creates ApplicationMetaData; the initializer
            // replaces it with another empty dictionary.
            MetaData = new SharedFlowServerObjectMetaData
            {
                Name = name,
                Type = type,
                FolderIdentifier = folderIdentifier,
                ApplicationMetaData = new Dictionary<string, string>()
            };
        }

        public SharedFlowServerObjectMetaData MetaData { get; set; }
        public Guid Identifier { get; set; }
        public List<SharedFlowServerObjectVersion> Versions { get; set; }
        public int TotalVersionCount { get; set; }
        public string CurrentEditor { get; set; }
        public bool Scheduled { get; set; }
    }
}
