/*
 * Converts a subworkflow errand blurb into a web blurb by copying its key and value; the
 * check-list and created sub-task mappers use it for each of their blurbs.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web
{
    public class WebBlurbMapper : IMapper<SubworkflowErrandBlurb, WebBlurb>
    {
        public bool ShouldMapFrom(SubworkflowErrandBlurb from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebBlurb to)
        {
            throw new NotImplementedException();
        }

        public WebBlurb MapFrom(SubworkflowErrandBlurb from)
        {
            // Both values are copied as they are, with no conversion.
            return new WebBlurb
            {
                Key = from.Key,
                Value = from.Value
            };
        }

        public void MapTo(WebBlurb from, SubworkflowErrandBlurb to)
        {
            throw new NotImplementedException();
        }
    }
}
