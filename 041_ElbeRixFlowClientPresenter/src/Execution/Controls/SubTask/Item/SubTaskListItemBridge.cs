/*
 * Binds one sub-task index to the list querist and mutator, so that a single list item can read
 * its own data and start its own execution. Each getter forwards with _index. Start has two
 * overloads, one for the whole sub-task and one for a chosen errand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item
{
    public class SubTaskListItemBridge : ISubTaskListItemQuerist, ISubTaskListItemMutator
    {
        private readonly ISubTaskListQuerist _querist;
        private readonly ISubTaskListMutator _mutator;
        private readonly int _index;

        public SubTaskListItemBridge(ISubTaskListQuerist querist, ISubTaskListMutator mutator, int index)
        {
            _querist = querist;
            _mutator = mutator;
            _index = index;
        }

        public int Index()
        {
            return _index;
        }

        public string Icon()
        {
            return _querist.IconOfSubTask(_index);
        }

        public bool IsEnabled()
        {
            return _querist.IsEnabled(_index);
        }

        /// <summary>
        /// An absent identity is turned into Guid.Empty. This means callers always get a Guid, and
        /// Guid.Empty stands for a sub-task with no identity.
        /// </summary>
        public Guid Identity()
        {
            return _querist.GetIdentityOfTask(_index).Otherwise(() => Guid.Empty);
        }

        public string Title()
        {
            return _querist.TitleOfSubTask(_index);
        }

        public bool IsDirectlyRunnable()
        {
            return _querist.IsDirectlyRunnable(_index);
        }

        public IMaybe<Guid> JobIdOfRunningExecution()
        {
            return _querist.JobIdOfRunningExecution(_index);
        }

        public IReadOnlyCollection<string> Pills()
        {
            return _querist.PillsOfSubTask(_index);
        }

        public ColorCode ThemeColorCode()
        {
            return _querist.ThemeColorCode();
        }

        /// <summary>
        /// Awaits the mutator's response and passes it straight through to the caller, unchanged.
        /// </summary>
        public async Task<Response> Start()
        {
            return await _mutator.Start(_index);
        }

        /// <summary>
        /// Starts the errand at errandIndex inside this sub-task, not the sub-task as a whole.
        /// </summary>
        public async Task<Response> Start(int errandIndex)
        {
            return await _mutator.Start(_index, errandIndex);
        }
    }
}
