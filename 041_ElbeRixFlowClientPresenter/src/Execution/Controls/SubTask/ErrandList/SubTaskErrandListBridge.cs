/*
 * Fixes one sub-task index so that errand-level callers can use the index-based
 * ISubTaskListQuerist and ISubTaskListMutator without knowing which sub-task they are in. Every
 * member forwards straight to the list querist or mutator, with _taskIndex put first. The same
 * instance is passed as both querist and mutator to the errand presenters, so reads and writes
 * always refer to the same sub-task.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList
{
    public class SubTaskErrandListBridge : ISubTaskErrandListQuerist, ISubTaskErrandListMutator
    {
        private readonly ISubTaskListQuerist _querist;
        private readonly ISubTaskListMutator _mutator;
        /// <summary>
        /// This is the sub-task position inside the list querist. It is fixed for the bridge's
        /// whole life, so the bridge goes stale if the sub-task list is reordered.
        /// </summary>
        private readonly int _taskIndex;

        public SubTaskErrandListBridge(ISubTaskListQuerist querist, ISubTaskListMutator mutator, int taskIndex)
        {
            _querist = querist;
            _mutator = mutator;
            _taskIndex = taskIndex;
        }

        public IMaybe<Guid> Identity()
        {
            return _querist.GetIdentityOfTask(_taskIndex);
        }

        public bool CanAddErrands()
        {
            return _querist.CanAddErrands(_taskIndex);
        }

        public bool IsErrandCompleted(int index)
        {
            return _querist.IsErrandCompleted(_taskIndex, index);
        }

        public bool IsErrandRemovable(int index)
        {
            return _querist.IsErrandRemovable(_taskIndex, index);
        }

        /// <summary>
        /// This member is named "started", but it forwards to the list querist's running-execution
        /// lookup for the given errand. It returns none when no job id is known.
        /// </summary>
        public IMaybe<Guid> JobIdOfStartedExecution(int index)
        {
            return _querist.JobIdOfRunningExecution(_taskIndex, index);
        }

        /// <summary>
        /// Here the errand is found by its Guid rather than by its position, because it has just
        /// been created through CreateNew.
        /// </summary>
        public IMaybe<Guid> JobIdOfCreatedExecution(Guid id)
        {
            return _querist.JobIdOfCreatedExecution(_taskIndex, id);
        }

        public int NumberOfErrands()
        {
            return _querist.NumberOfErrands(_taskIndex);
        }

        public Task<Response> Start(int index)
        {
            return _mutator.Start(_taskIndex, index);
        }

        public Task ConfirmStarted(int index)
        {
            return _mutator.ConfirmStarted(_taskIndex, index);
        }

        public string Title()
        {
            return _querist.TitleOfSubTask(_taskIndex);
        }

        public string TitleOfErrand(int index)
        {
            return _querist.TitleOfErrand(_taskIndex, index);
        }
        
        /// <summary>
        /// Returns the blurb count for the errand at this index. Errand uses it as the exclusive
        /// upper bound when it reads TitleOfBlurb and ValueOfBlurb.
        /// </summary>
        public int NumberBlurbs(int index)
        {
            return _querist.NumberOfBlurbs(_taskIndex, index);
        }
        
        public string TitleOfBlurb(int index, int blurbIndex)
        {
            return _querist.TitleOfBlurb(_taskIndex, index, blurbIndex);
        }
        
        public string ValueOfBlurb(int index, int blurbIndex)
        {
            return _querist.ValueOfBlurb(_taskIndex, index, blurbIndex);
        }

        public Task<Response> CreateNew(Guid id)
        {
            return _mutator.CreateNew(_taskIndex, id);
        }

        public Task Remove(int index)
        {
            return _mutator.Remove(_taskIndex, index);
        }
    }
}
