/*
 * Identifies an inbox menu entry by two GUIDs and gives it value equality, so two instances
 * holding the same pair compare and hash alike.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    public readonly struct InboxMenuInfo
    {
        public InboxMenuInfo(Guid sittingKey, Guid inboxId)
        {
            SittingKey = sittingKey;
            InboxId = inboxId;
        }

        public Guid SittingKey { get; }

        public Guid InboxId { get; }

        public override bool Equals(object obj)
        {
            if (obj is InboxMenuInfo info)
            {
                return info.SittingKey == SittingKey && info.InboxId == InboxId;
            }
            return false;
        }

        /// <summary>
        /// The hash is built from the same two keys that Equals compares, so equal instances give
        /// equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashHelper.CombineHashCodes(SittingKey.GetHashCode(), InboxId.GetHashCode());
        }
    }
}
