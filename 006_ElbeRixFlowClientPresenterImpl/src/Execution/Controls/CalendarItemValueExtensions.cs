using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    internal static class CalendarItemValueExtensions
    {
        /// <summary>
        /// Reads a value the calendar's scripts compute; a failing script gives the fallback.
        /// </summary>
        public static async ValueTask<T> TryAsyncValue<T>(this CalendarItem item, Func<CalendarItem, ValueTask<T>> read, T fallback)
        {
            try
            {
                return await read(item);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
