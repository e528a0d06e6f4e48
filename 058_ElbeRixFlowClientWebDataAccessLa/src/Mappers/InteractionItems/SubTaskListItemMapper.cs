/*
 * Maps a sub-task list item to a web control. The mapping of the sub-tasks themselves is handed to
 * the injected sub-task mapper executor. Nothing is written back on return.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class SubTaskListItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        /// <summary>
        /// Does the per-sub-task mapping. It is required, and the constructor rejects null.
        /// </summary>
        private readonly ISubTaskMapperExecutor _subTaskMapperExecutor;
        private const string type = "subTaskList";

        public SubTaskListItemMapper(ISubTaskMapperExecutor subTaskMapperExecutor)
        {
            if (subTaskMapperExecutor == null)
            {
                throw new ArgumentNullException("subTaskMapperExecutor");
            }

            _subTaskMapperExecutor = subTaskMapperExecutor;
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is SubTaskListItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is SubTaskListControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var subTasksItem = (SubTaskListItem)from;
            var result = new SubTaskListControl
                {
                    Type = type
                };

            // With no sub-tasks the executor is not called, and SubTaskControls keeps whatever
            // value the new control starts with.
            if (subTasksItem.SubTasks.Any())
            {
                // ToList makes the executor's result a list right away, so the control holds
                // finished controls and not a deferred query.
                result.SubTaskControls = _subTaskMapperExecutor.MapFrom(subTasksItem.SubTasks).ToList();
            }

            return result;
        }

        /// <summary>
        /// ShouldMapTo accepts a SubTaskListControl, but this method leaves the engine item
        /// unchanged.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
        }
    }
}
