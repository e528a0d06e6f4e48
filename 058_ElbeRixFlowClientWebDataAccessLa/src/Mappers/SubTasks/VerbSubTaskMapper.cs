/*
 * Builds the web view of a verb sub task, copying its text, icon, completion and run flags and
 * workflow version, and converting pill strings to WebPill objects. Mapping back throws
 * NotImplementedException.
 */
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.SubTasks
{
    public class VerbSubTaskMapper : IMapper<SubTask, SubTaskControl>
    {
        private readonly WebPillMapper pillMapper;

        public VerbSubTaskMapper(WebPillMapper pillMapper)
        {
            // Stored without a null check; pillMapper is only dereferenced when the sub task has
            // at least one pill.
            this.pillMapper = pillMapper;
        }

        public bool ShouldMapFrom(SubTask from)
        {
            return from is VerbSubTask;
        }

        public bool ShouldMapTo(SubTaskControl to)
        {
            return to is VerbSubTaskControl;
        }

        public SubTaskControl MapFrom(SubTask from)
        {
            var subTask = (VerbSubTask) from;
            return new VerbSubTaskControl
            {
                Text = subTask.Text,
                Type = "verbSubTask",
                CanRunSubTask = subTask.CanRunSubTask,
                IconString = subTask.IconString,
                Identity = subTask.Identity.ToString(),
                IsComplete = subTask.IsComplete,
                WorkflowVersion = subTask.WorkflowVersion,
                Pills = subTask.Pills?.Select(x => pillMapper.MapFrom(x)).ToList()
            };
        }

        public void MapTo(SubTaskControl from, SubTask to)
        {
            throw new System.NotImplementedException();
        }
    }
}
