/*
 * Builds the web view of a check-list sub task: each item becomes an errand whose blurbs are
 * mapped by WebBlurbMapper, and each pill string becomes a WebPill. Identity and item IDs are sent
 * as strings via ToString. Mapping back is not supported, and MapTo throws
 * NotImplementedException.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.SubTasks
{
    public class CheckListSubTaskMapper : IMapper<SubTask, SubTaskControl>
    {
        private readonly WebPillMapper pillMapper;
        private readonly WebBlurbMapper blurbMapper;

        public CheckListSubTaskMapper(WebPillMapper pillMapper, WebBlurbMapper blurbMapper)
        {
            if (pillMapper == null)
            {
                throw new ArgumentNullException(nameof(pillMapper));
            }
            
            this.pillMapper = pillMapper;
            this.blurbMapper = blurbMapper;
        }

        public bool ShouldMapFrom(SubTask from)
        {
            return from is CheckListSubTask;
        }

        public bool ShouldMapTo(SubTaskControl to)
        {
            return to is CheckListSubTaskControl;
        }

        public SubTaskControl MapFrom(SubTask from)
        {
            var subTask = (CheckListSubTask) from;
            return new CheckListSubTaskControl
            {
                IconString = subTask.IconString,
                Text = subTask.Text,
                Identity = subTask.Identity.ToString(),
                Type = "checkListSubTask",
                Errands = subTask.Items.Select(i => new WebCheckListSubTaskItem
                {
                    IconString = subTask.IconString,
                    Blurbs = i.Blurbs.Select(b => blurbMapper.MapFrom(b)).ToList(),
                    IsCompleted = i.IsCompleted,
                    ItemId = i.ItemId.ToString(),
                    Text = i.Text
                }).ToList(),
                Pills = subTask.Pills?.Select(x => pillMapper.MapFrom(x)).ToList() ?? new System.Collections.Generic.List<WebPill>()
            };
        }

        public void MapTo(SubTaskControl from, SubTask to)
        {
            throw new NotImplementedException();
        }
    }
}
