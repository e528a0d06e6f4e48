/*
 * Receives recycler adapter change notifications: a move, a single changed position, and changed,
 * inserted or removed ranges given as a start and a count. It also exposes an Int32 Offset.
 */
using System;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
    public interface IAbstractRecyclerViewAdapterNotifyee
    {
        void NotifyMoved(int fromPosition, int toPosition);

        void NotifyRangeChanged(int start, int count);

        void NotifyChanged(int position);

        void NotifyRangeInserted(int start, int count);

        void NotifyRangeRemoved(int start, int count);

		Int32 Offset { get; }
    }
}
