/*
 * Abstract trinket base that pairs an exception with the trinket input it arose from.
 */
using System;
using System.Xml.Serialization;

namespace ElbeRix.Connector.Data
{
    [Serializable]
    public abstract class ExceptionTrinket : Trinket
    {
        public Exception Exception { get; set; }
        public Trinket OriginalInput { get; set; }

        protected ExceptionTrinket() { }
    }
}
