/*
 * Converts InboxViewState to and from a delimited string of three parts: the sort mode name, the
 * search text, and the date in invariant culture. Absent values are written as empty parts. Read
 * hands parsing to the logger's Try, which returns the result as an IMaybe.
 */
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Framework.Util;
using System;
using System.Globalization;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    public static class InboxViewStateParser
    {
        public static string Write(InboxViewState state)
        {
            return DelimitedString.Join(
                    state.SortMode.ToString(),
                    state.Search.Otherwise(string.Empty),
                   state.ForDate.Select(d => d.ToString(CultureInfo.InvariantCulture)).Otherwise(string.Empty)
                );
        }

        public static IMaybe<InboxViewState> Read(string data, IExceptionCaughtLogger logger)
        {
            return logger.Try(() => Parse(data));
        }
        
        private static InboxViewState Parse(string data)
        {
            var components = DelimitedString.Split(data);
            var sortMode = (InboxSortMode)Enum.Parse(typeof(InboxSortMode), components[0]);
            // An empty search part reads back as no search, so an empty search and an absent one
            // are not told apart.
            var search = Actually.IfNotNullOrEmpty(components[1]).Then(() => components[1]);
            var forDate = Actually.IfNotNullOrEmpty(components[2]).Then(() => {
                // Only the day part of the parsed date is kept.
                return DateTime.Parse(components[2], CultureInfo.InvariantCulture).Date;

            });
            return new InboxViewState(sortMode, search, forDate);
        }
    }
}
