/*
 * Wraps a pill string as a WebPill whose Text is that string, and the sub task mappers call it
 * once per pill. Every member other than MapFrom throws NotImplementedException.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web
{
    public class WebPillMapper : IMapper<string, WebPill>
    {
        public bool ShouldMapFrom(string from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebPill to)
        {
            throw new NotImplementedException();
        }

        public WebPill MapFrom(string from)
        {
            return new WebPill
            {
                Text = from
            };
        }

        public void MapTo(WebPill from, string to)
        {
            throw new NotImplementedException();
        }
    }
}
