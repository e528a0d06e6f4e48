/*
 * Builds string keys for received jobs. A seed becomes "Seed:" followed by the workflow identity's
 * short Guid, then "|" and the seed key. A handed-over job becomes "HO:" followed by the handover
 * identity's short Guid. Because the prefixes differ, a seed key never equals a handover key.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Runtime
{
    static class ReceivedJobKey
    {
        private const string SEED_PREFIX = "Seed";
        private const string HANDEDOVER_PREFIX = "HO";

        public static string FromSeed(ExecutionSeed seed)
        {
            return FromSeedKey(seed.WorkflowHeader.Identity, seed.Key);
        }

        public static string FromSeedKey(Guid workflowIdentity, string seedKey)
        {
            return string.Format("{0}:{1}|{2}", SEED_PREFIX, workflowIdentity.ToShortGuid(), seedKey);
        }

        public static string FromHandedOver(ExecutionInfo info)
        {
            return FromHandoverIdentity(info.HandoverIdentity);
        }

        public static string FromHandoverIdentity(Guid handoverIdentity)
        {
            return string.Format("{0}:{1}", HANDEDOVER_PREFIX, handoverIdentity.ToShortGuid());
        }
    }
}
