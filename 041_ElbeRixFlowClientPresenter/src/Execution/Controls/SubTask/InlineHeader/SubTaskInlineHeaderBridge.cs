/*
 * Adapts the list querist to the header interface for one fixed sub-task index. Only the theme
 * colour is read without the index.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader
{
    public class SubTaskInlineHeaderBridge : ISubTaskInlineHeaderQuerist
    {
        private readonly ISubTaskListQuerist _querist;
        private readonly int _index;

        public SubTaskInlineHeaderBridge(ISubTaskListQuerist querist, int index)
        {
            _querist = querist;
            _index = index;
        }

        public string Icon()
        {
            return _querist.IconOfSubTask(_index);
        }

        /// <summary>
        /// The theme colour comes from the list as a whole, not from a single sub-task, so every
        /// header from the same querist gets the same colour.
        /// </summary>
        public ColorCode ThemeColorCode()
        {
            return _querist.ThemeColorCode();
        }

        public string Title()
        {
            return _querist.TitleOfSubTask(_index);
        }

        public IReadOnlyCollection<string> Pills()
        {
            return _querist.PillsOfSubTask(_index);
        }
    }
}
