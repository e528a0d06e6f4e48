/*
 * Exposes the read side of a calendar row: two texts produced through ValueTask, an IMaybe of
 * ColorCode, the row's GridRowId and GridInstanceId, and whether deletion is permitted.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
    public interface ICalendarRowQuerist
    {
        ValueTask<string> LargeText();
        ValueTask<string> SmallText();
        IMaybe<ColorCode> Color();
        GridRowId Row();
        GridInstanceId InstanceId();
        bool CanDelete();
    }
}
