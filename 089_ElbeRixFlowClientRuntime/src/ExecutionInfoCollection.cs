/*
 * Keeps one ExecutionInfo per handover identity and brings that set in line with the latest server
 * list each time Update is called. Update adds missing identities, keeps entries already held and
 * drops those absent from the list. Enumeration yields the stored values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime
{
    internal class ExecutionInfoCollection : IEnumerable<ExecutionInfo>
    {
        readonly IPackingKit kit;
        readonly Dictionary<Guid, ExecutionInfo> infos = new Dictionary<Guid, ExecutionInfo>();

        public ExecutionInfoCollection(IPackingKit kit)
        {
            this.kit = kit;
        }

        public async ValueTask Update(IEnumerable<SharedExecutionInfo> sharedExecutionInfos)
        {
            // Copying to an array means the incoming sequence is enumerated only once.
            var incoming = sharedExecutionInfos.ToArray();

            var existing = new HashSet<Guid>();

            foreach (var sharedExecutionInfo in incoming)
            {
                // An entry already held is not rebuilt, so its unpacked properties stay as first
                // created; if the list repeats an identity, the first occurrence wins.
                if (!infos.ContainsKey(sharedExecutionInfo.HandoverIdentity))
                    infos.Add(sharedExecutionInfo.HandoverIdentity, await ExecutionInfo.Create(sharedExecutionInfo, kit));

                existing.Add(sharedExecutionInfo.HandoverIdentity);
            }

            // Keys are copied first because removing from a Dictionary while enumerating its Keys
            // throws; an empty incoming list removes every entry.
            var toRemove = infos.Keys.ToArray();

            foreach (var handoverIdentity in toRemove)
            {
                if (!existing.Contains(handoverIdentity))
                    infos.Remove(handoverIdentity);
            }
        }

        #region IEnumerable<ExecutionInfo> Implementation

        public IEnumerator<ExecutionInfo> GetEnumerator()
        {
            return infos.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return infos.Values.GetEnumerator();
        }

        #endregion
    }
}
