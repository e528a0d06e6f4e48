/*
 * Maps a calendar item's blurbs to web blurbs with the given mapper, blocking until the item's
 * asynchronous blurb lookup completes.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Extensions
{
    public static class CalendarItemExtensions
    {
        public static List<WebBlurb> ToWebBlurbs(this CalendarItem calendarItem, WebBlurbMapper blurbMapper)
        {
            // The lookup runs on a thread-pool thread; a null result is returned as null, not as
            // an empty list.
            var blurbs = Task.Run(calendarItem.GetBlurbs).GetAwaiter().GetResult();
            return blurbs == null
                ? null
                : blurbs.Select(blurbMapper.MapFrom).ToList();
        }
    }
}
