/*
 * Wraps an inner exception under the fixed message "Partial commit."
 */
using System;

namespace ElbeRix.Connector
{
    public class PartialCommitException: Exception
    {
        public PartialCommitException(Exception inner) : base("Partial commit.", inner) { }
    }
}
