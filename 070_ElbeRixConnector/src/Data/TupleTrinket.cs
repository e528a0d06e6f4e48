/*
 * Holds an ordered list of member trinkets, empty on construction; it has no native form, so
 * ToNativeType always throws NotSupportedException.
 */
using ElbeRix.Connector.Contracts;
using System;
using System.Collections.Generic;

namespace ElbeRix.Connector.Data
{
    public class TupleTrinket : Trinket
    {
        public TupleTrinket()
        {
            Members = new List<Trinket>();
        }

        public IList<Trinket> Members { get; set; }

        public override object ToNativeType()
        {
            throw new NotSupportedException();
        }
    }
}
