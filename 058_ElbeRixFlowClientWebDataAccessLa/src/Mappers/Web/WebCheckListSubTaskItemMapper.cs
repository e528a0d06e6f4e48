/*
 * Converts a check-list sub-task errand into its web item. Text and completion flag are copied,
 * each blurb goes through the injected WebBlurbMapper in order, and the item id is turned into a
 * string.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web
{
    public class WebCheckListSubTaskItemMapper : IMapper<CheckListSubTaskErrand, WebCheckListSubTaskItem>
    {
        private readonly WebBlurbMapper blurbMapper;

        public WebCheckListSubTaskItemMapper(WebBlurbMapper blurbMapper)
        {
            // Rejects a null blurb mapper at construction, because MapFrom calls it for every
            // blurb.
            this.blurbMapper = blurbMapper ?? throw new ArgumentNullException(nameof(blurbMapper));
        }

        public bool ShouldMapFrom(CheckListSubTaskErrand from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebCheckListSubTaskItem to)
        {
            throw new NotImplementedException();
        }

        public WebCheckListSubTaskItem MapFrom(CheckListSubTaskErrand from)
        {
            // A null Blurbs collection makes Select throw ArgumentNullException; an empty one
            // gives an empty list.
            return new WebCheckListSubTaskItem
            {
                Text = from.Text,
                Blurbs = from.Blurbs.Select(blurbMapper.MapFrom).ToList(),
                IsCompleted = from.IsCompleted,
                ItemId = from.ItemId.ToString()
            };
        }

        public void MapTo(WebCheckListSubTaskItem from, CheckListSubTaskErrand to)
        {
            throw new NotImplementedException();
        }
    }
}
