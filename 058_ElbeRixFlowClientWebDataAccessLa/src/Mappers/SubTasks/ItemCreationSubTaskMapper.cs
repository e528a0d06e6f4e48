/*
 * Builds the web view of an item creation sub task, turning each created item into an errand keyed
 * by its execution identity, with blurbs and pills converted by the two injected mappers. The
 * constructor rejects a null for either mapper. Only MapFrom is supported; MapTo throws
 * NotImplementedException.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.SubTasks
{
    public class ItemCreationSubTaskMapper : IMapper<SubTask, SubTaskControl>
    {
        private readonly WebPillMapper pillMapper;
        private readonly WebBlurbMapper blurbMapper;

        public ItemCreationSubTaskMapper(WebPillMapper pillMapper, WebBlurbMapper blurbMapper)
        {
            if (pillMapper == null)
            {
                throw new ArgumentNullException(nameof(pillMapper));
            }
            if (blurbMapper == null)
            {
                throw new ArgumentNullException(nameof(blurbMapper));
            }
            
            this.pillMapper = pillMapper;
            this.blurbMapper = blurbMapper;
        }

        public bool ShouldMapFrom(SubTask from)
        {
            return from is ItemCreationSubTask;
        }

        public bool ShouldMapTo(SubTaskControl to)
        {
            return to is ItemCreationSubTaskControl;
        }

        public SubTaskControl MapFrom(SubTask from)
        {
            var subTask = (ItemCreationSubTask)from;
            return new ItemCreationSubTaskControl
            {
                Text = subTask.Text,
                Type = "itemCreationSubTask",
                IconString = subTask.IconString,
                NewText = subTask.NewText,
                WorkflowVersion = subTask.WorkflowVersion,
                IsComplete = subTask.IsComplete,
                Identity = subTask.Identity.ToString(),
                Errands = subTask.Items.Select(i => new ViewModels.SubTasks.WebItemCreationSubTaskItem
                {
                    IconString = subTask.IconString,
                    Identity = i.ExecutionIdentity.ToString(),
                    Blurbs = i.Blurbs.Select(b => blurbMapper.MapFrom(b)).ToList(),
                    IsRemovable = i.IsRemovable,
                    Text = i.Text
                }).ToList(),
                Pills = subTask.Pills?.Select(x => pillMapper.MapFrom(x)).ToList()
            };
        }

        public void MapTo(SubTaskControl from, SubTask to)
        {
            throw new NotImplementedException();
        }
    }
}
