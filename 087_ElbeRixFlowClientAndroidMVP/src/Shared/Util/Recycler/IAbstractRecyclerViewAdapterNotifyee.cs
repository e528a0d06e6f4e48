/*
 * Receives recycler adapter change notices for single moves and changes, and for range changes,
 * inserts and removals given as a start and a count. It also exposes an Offset.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler
{
    public interface IAbstractRecyclerViewAdapterNotifyee
    {
        void NotifyMoved(int fromPosition, int toPosition);
        void NotifyRangeChanged(int start, int count);
        void NotifyChanged(int position);
        void NotifyRangeInserted(int start, int count);
        void NotifyRangeRemoved(int start, int count);
        int Offset { get; }
    }
}
