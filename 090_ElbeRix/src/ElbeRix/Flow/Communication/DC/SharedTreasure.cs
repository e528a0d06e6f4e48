/*
 * Wraps a single Guid identity; the empty constructor leaves it as Guid.Empty.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedTreasure
    {
        public SharedTreasure ()
        {
        }

        public SharedTreasure (Guid id)
        {
            Identity = id;
        }

        public Guid Identity { get; set; }
    }
}
