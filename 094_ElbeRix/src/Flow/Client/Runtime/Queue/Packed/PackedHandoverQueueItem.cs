/*
 * Holds the packed form of HandoverQueueItem in one of two layouts. Either Execution embeds the
 * whole workflow execution, or the identity, title and task-name fields describe an execution
 * saved separately through a treasurer. HandoverQueueItem.Pack fills the identity fields and
 * leaves Execution unset. Its packed constructor treats a null or empty ExecutionIdentity as the
 * embedded layout.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed 
{    
    public class PackedHandoverQueueItem : PackingContainer
    {
        
        /// <summary>
        /// Read only when ExecutionIdentity is null or empty; it must then unpack as a
        /// PackedDeliverableWorkflowExecution.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackingContainer execution;
        private global::ElbeRix.Framework.Serialization.PackedString lastError;
        private global::ElbeRix.Framework.Serialization.PackedBoolean alreadyTaken;
        /// <summary>
        /// Null when the item has no execution group; otherwise it holds the group Guid in packed
        /// string form.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackedString executionGroupKey;
        private global::ElbeRix.Framework.Serialization.PackedString processIdentity;
        /// <summary>
        /// Decides the layout: any non-empty value makes the reader ignore Execution and take
        /// everything from these fields.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackedString executionIdentity;
        private global::ElbeRix.Framework.Serialization.PackedString handoverIdentity;
        /// <summary>
        /// Title and task name are kept as packed objects and cast back to
        /// SharedMultilanguageString on the reading side.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackedObject<ElbeRix.Flow.Communication.DC.SharedMultilanguageString> title;
        private global::ElbeRix.Framework.Serialization.PackedObject<ElbeRix.Flow.Communication.DC.SharedMultilanguageString> multilanguageTaskName;
        
        public global::ElbeRix.Framework.Serialization.PackingContainer Execution 
        {
               get { return execution; }
               set { execution = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString LastError 
        {
               get { return lastError; }
               set { lastError = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedBoolean AlreadyTaken 
        {
               get { return alreadyTaken; }
               set { alreadyTaken = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString ExecutionGroupKey 
        {
               get { return executionGroupKey; }
               set { executionGroupKey = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString ProcessIdentity 
        {
               get { return processIdentity; }
               set { processIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString ExecutionIdentity 
        {
               get { return executionIdentity; }
               set { executionIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString HandoverIdentity 
        {
               get { return handoverIdentity; }
               set { handoverIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedObject<global::ElbeRix.Flow.Communication.DC.SharedMultilanguageString> Title 
        {
               get { return title; }
               set { title = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedObject<global::ElbeRix.Flow.Communication.DC.SharedMultilanguageString> MultilanguageTaskName 
        {
               get { return multilanguageTaskName; }
               set { multilanguageTaskName = value; }
        }
    }
}
