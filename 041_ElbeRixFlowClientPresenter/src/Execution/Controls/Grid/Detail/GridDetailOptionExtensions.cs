/*
 * Maps a GridDetailOption to one of three callbacks, one for each of its None, Delete and Create
 * cases.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public static class GridDetailOptionExtensions
    {
        public static T Match<T>(this GridDetailOption opt, Func<T> onNone, Func<T> onDelete, Func<T> onCreate)
        {
            switch (opt)
            {
                case GridDetailOption.None: return onNone();
                case GridDetailOption.Delete: return onDelete();
                case GridDetailOption.Create: return onCreate();
            }
            // Reached only for a value outside the three handled cases, such as a cast integer.
            throw new NotSupportedException();
        }
    }
}
