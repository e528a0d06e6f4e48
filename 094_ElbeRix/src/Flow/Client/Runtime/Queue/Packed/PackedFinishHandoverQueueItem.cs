/*
 * Holds the packed form of a finish-handover queue entry: a handover identity, a process identity
 * and a finished value, each as a packed string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed 
{    
    public class PackedFinishHandoverQueueItem : PackingContainer
    {
        private global::ElbeRix.Framework.Serialization.PackedString handoverIdentity;
        private global::ElbeRix.Framework.Serialization.PackedString processIdentity;
        /// <summary>
        /// Stored as a packed string, not as a PackedBoolean like the taken flag in the handover
        /// container.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackedString finished;
        
        public global::ElbeRix.Framework.Serialization.PackedString HandoverIdentity 
        {
               get { return handoverIdentity; }
               set { handoverIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString ProcessIdentity 
        {
               get { return processIdentity; }
               set { processIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString Finished 
        {
               get { return finished; }
               set { finished = value; }
        }
    }
}
