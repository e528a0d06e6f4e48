/*
 * Converts a created sub-task errand into its web item for item creation. Text and removable flag
 * are copied, each blurb goes through the injected WebBlurbMapper in order, and the execution
 * identity becomes the string Identity.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web
{
    public class WebCreatedSubTaskItemMapper : IMapper<CreatedSubTaskErrand, WebItemCreationSubTaskItem>
    {
        private readonly WebBlurbMapper blurbMapper;

        public WebCreatedSubTaskItemMapper(WebBlurbMapper blurbMapper)
        {
            // Fails at construction on a null blurb mapper rather than later inside MapFrom.
            this.blurbMapper = blurbMapper ?? throw new ArgumentNullException(nameof(blurbMapper));
        }

        public bool ShouldMapFrom(CreatedSubTaskErrand from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebItemCreationSubTaskItem to)
        {
            throw new NotImplementedException();
        }

        public WebItemCreationSubTaskItem MapFrom(CreatedSubTaskErrand from)
        {
            // ToList builds the blurb list at mapping time, so later changes to the errand's
            // blurbs don't reach it.
            return new WebItemCreationSubTaskItem
            {
                Text = from.Text,
                Blurbs = from.Blurbs.Select(blurbMapper.MapFrom).ToList(),
                IsRemovable = from.IsRemovable,
                Identity = from.ExecutionIdentity.ToString()
            };
        }

        public void MapTo(WebItemCreationSubTaskItem from, CreatedSubTaskErrand to)
        {
            throw new NotImplementedException();
        }
    }
}
