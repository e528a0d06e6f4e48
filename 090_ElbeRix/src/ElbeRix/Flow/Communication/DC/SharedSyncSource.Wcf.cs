/*
 * Bit flags for sync sources: AdSync | AzureAdSync gives 3, meaning both, and None (0) means
 * neither.
 */
using System;

namespace Elberix.Flow.Communication.DC
{
    [Flags]
    public enum SharedSyncSource
    {
        None = 0,
        AdSync = 1,
        AzureAdSync = 2
    }
}
