/*
 * Describes a list change as a start index with counts of removed and added items.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public readonly struct UpdateRange
    {
        public static UpdateRange Empty { get; } = new UpdateRange(0, 0, 0);

        public UpdateRange(int index, int oldCount, int newCount)
        {
            Index = index;
            OldCount = oldCount;
            NewCount = newCount;
        }

        /// <summary>
        /// Only the counts matter, so (7, 0, 0) is empty too.
        /// </summary>
        public bool IsEmpty => OldCount == 0 && NewCount == 0;

        public UpdateRange WithIndex(int newIndex)
        {
            // Copies both counts and replaces only the index.
            return new UpdateRange(newIndex, OldCount, NewCount);
        }

        public int Index { get; }
        public int OldCount { get; }
        public int NewCount { get; }
    }
}
