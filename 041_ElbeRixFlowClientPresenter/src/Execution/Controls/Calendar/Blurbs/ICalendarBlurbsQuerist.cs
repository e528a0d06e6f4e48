/*
 * Exposes a blurb count and looks up each blurb's title and text by index, all as ValueTask
 * results.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs
{
    public interface ICalendarBlurbsQuerist
    {
        ValueTask<int> NumberOfBlurbs();

        ValueTask<string> TitleOfBlurb(int index);
        ValueTask<string> TextOfBlurb(int index);
    }
}
