/*
 * Holds the two values a HistoricalQueueItem needs: its process identity as a packed string and
 * its display text as a packed object, which the reading constructor unwraps through Thing.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed 
{    
    public class PackedHistoricalQueueItem : PackingContainer
    {
        private global::ElbeRix.Framework.Serialization.PackedString processIdentity;
        private global::ElbeRix.Framework.Serialization.PackedObject<ElbeRix.Flow.Communication.DC.SharedMultilanguageString> text;
        
        public global::ElbeRix.Framework.Serialization.PackedString ProcessIdentity 
        {
               get { return processIdentity; }
               set { processIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedObject<global::ElbeRix.Flow.Communication.DC.SharedMultilanguageString> Text 
        {
               get { return text; }
               set { text = value; }
        }
    }
}
