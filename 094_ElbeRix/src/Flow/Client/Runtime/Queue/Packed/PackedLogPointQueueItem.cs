/*
 * Holds the packed form of LogPointQueueItem: the workflow identity that the server call uses, the
 * process identity kept for the queue, and the log point itself as a packed object.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed 
{    
    public class PackedLogPointQueueItem : PackingContainer
    {
        private global::ElbeRix.Framework.Serialization.PackedString workflowIdentity;
        private global::ElbeRix.Framework.Serialization.PackedString processIdentity;
        private global::ElbeRix.Framework.Serialization.PackedObject<ElbeRix.Flow.Communication.DC.SharedLogPoint> logPoint;
        
        public global::ElbeRix.Framework.Serialization.PackedString WorkflowIdentity 
        {
               get { return workflowIdentity; }
               set { workflowIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString ProcessIdentity 
        {
               get { return processIdentity; }
               set { processIdentity = value; }
        }
    
        /// <summary>
        /// LogPointQueueItem assigns a SharedLogPoint to this property and reads one back from it
        /// directly, so the packed object converts both ways.
        /// </summary>
        public global::ElbeRix.Framework.Serialization.PackedObject<global::ElbeRix.Flow.Communication.DC.SharedLogPoint> LogPoint 
        {
               get { return logPoint; }
               set { logPoint = value; }
        }
    }
}
