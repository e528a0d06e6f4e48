/*
 * Immutable view state for an inbox page, made of a sort mode, optional search text and optional
 * date, with equality over all three.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    public class InboxViewState
    {
        /// <summary>
        /// The two-argument form leaves the date empty.
        /// </summary>
        public InboxViewState(InboxSortMode sortMode, IMaybe<string> search) : this(sortMode, search, Actually.No<DateTime>())
        { }

        public InboxViewState(InboxSortMode sortMode, IMaybe<string> search, IMaybe<DateTime> forDate)
        {
            SortMode = sortMode;
            Search = search;
            ForDate = forDate;
        }

        public InboxSortMode SortMode { get; }

        public IMaybe<string> Search { get; }

        public IMaybe<DateTime> ForDate { get; }

        public override bool Equals(object obj)
        {
            // For Search and ForDate, the result rests on the Equals of the IMaybe values
            // themselves.
            return obj is InboxViewState state
                && state.SortMode.Equals(SortMode)
                && state.Search.Equals(Search)
                && state.ForDate.Equals(ForDate);
        }

        public override int GetHashCode()
        {
            // XOR of the three hashes; equal states hash alike as long as their parts do.
            return SortMode.GetHashCode() ^ Search.GetHashCode() ^ ForDate.GetHashCode();
        }

        public override string ToString()
        {
            return $"[{SortMode.ToString()}, {Search}, {ForDate}]";
        }
    }
}
