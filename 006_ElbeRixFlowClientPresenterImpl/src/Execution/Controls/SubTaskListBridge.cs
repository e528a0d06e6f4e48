/*
 * Answers a sub-task list view's queries and carries out its actions by indexing into the wrapped
 * SubTaskListItem's sub-tasks and switching on each one's runtime type. Verb sub-tasks start
 * directly, checklist and item-creation sub-tasks expose errands, and output sub-tasks contribute
 * pills. Starting and creating work go through the injected delegates inside the base class's
 * AsyncTask helper, which returns a Response. Job identities returned by those delegates are kept
 * in two dictionaries so later queries can find the execution. Indexes go straight to list
 * indexers, so out-of-range values throw unless a method checks the count first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;
using static System.String;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class SubTaskListBridge : Bridge, ISubTaskListQuerist, ISubTaskListMutator
    {
        /// <summary>
        /// Shared empty results for sub-task kinds without errands or pills. Every caller gets
        /// these same lists, so they must stay unmodified.
        /// </summary>
        private static readonly List<Errand> EmptyListOfErrands = new List<Errand>();
        private static readonly List<string> EmptyListOfStrings = new List<string>();
        /// <summary>
        /// Maps the caller-chosen id passed to CreateNew to the execution identity of the job
        /// created for it. A repeated id overwrites the earlier entry.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _createdJobIds = new Dictionary<Guid, Guid>();
        private readonly Func<ItemCreationSubTask, Task<Job>> _createErrand;
        /// <summary>
        /// Maps a sub-task index to the execution identity of the job last started for it. Starting
        /// the same index again overwrites the entry.
        /// </summary>
        private readonly Dictionary<int, Guid> _jobIds = new Dictionary<int, Guid>();
        private readonly SubTaskListItem _item;
        private readonly Func<Errand, Task<Job>> _startErrand;
        private readonly Func<SubTask, Task<Job>> _startSubTask;
        private readonly ColorCode _themeColorCode;

        public SubTaskListBridge(SubTaskListItem item, IExceptionCatcher exceptionCatcher, Func<SubTask, Task<Job>> startSubTask, Func<Errand, Task<Job>> startErrand, Func<ItemCreationSubTask, Task<Job>> createErrand, ColorCode themeColorCode) : base(exceptionCatcher) {
            _item = item;
            _startSubTask = startSubTask;
            _startErrand = startErrand;
            _createErrand = createErrand;
            _themeColorCode = themeColorCode;
        }

        public string IconOfSubTask(int index) {
            // A missing icon comes back as an empty string, not null.
            return _item.SubTasks[index].IconString ?? Empty;
        }

        public bool IsEnabled(int index) {
            // Verb sub-tasks are enabled by their own CanRunSubTask flag, and other SubTask
            // instances stay enabled until complete. Any other element throws
            // InvalidOperationException.
            switch (_item.SubTasks[index])
            {
                case VerbSubTask st:
                    return st.CanRunSubTask;
                case SubTask st:
                    return !st.IsComplete;
                default:
                    throw new InvalidOperationException();
            }
        }

        public int NumberOfSubTasks() {
            return _item.SubTasks.Count;
        }

        public string TitleOfSubTask(int index) {
            return _item.SubTasks[index].Text;
        }

        /// <summary>
        /// Only verb sub-tasks run directly; Start(int) returns OK without doing anything for all
        /// other kinds.
        /// </summary>
        public bool IsDirectlyRunnable(int index) {
            return _item.SubTasks[index] is VerbSubTask;
        }

        public int NumberOfErrands(int index) {
            return GetErrands(index).Count;
        }

        /// <summary>
        /// Checklist and item-creation sub-tasks both expose their errands as Items. Every other
        /// kind yields the shared empty list, so NumberOfErrands returns 0 for it.
        /// </summary>
        private IReadOnlyList<Errand> GetErrands(int index) {
            switch (_item.SubTasks[index])
            {
                case CheckListSubTask cl:
                    return cl.Items;
                case ItemCreationSubTask ic:
                    return ic.Items;
                default:
                    return EmptyListOfErrands;
            }
        }

        /// <summary>
        /// Only checklist and item-creation sub-tasks carry an identity; every other kind yields
        /// none.
        /// </summary>
        public IMaybe<Guid> GetIdentityOfTask(int index) {
            switch (_item.SubTasks[index])
            {
                case CheckListSubTask cl:
                    return cl.Identity.ToSome();
                case ItemCreationSubTask ic:
                    return ic.Identity.ToSome();
                default:
                    return Actually.No<Guid>();
            }
        }

        /// <summary>
        /// Awaits the start delegate, then records the job's execution identity under the sub-task
        /// index for JobIdOfRunningExecution(int). If the delegate throws, the assignment after the
        /// await is never reached and nothing is recorded.
        /// </summary>
        private Task<Response> Start(int index, VerbSubTask subTask) {
            return AsyncTask(async () => {
                Job job = await _startSubTask(subTask);
                _jobIds[index] = job.ExecutionIdentity;
            });
        }

        /// <summary>
        /// Errand starts record nothing here and leave the Job unused. JobIdOfRunningExecution(int,
        /// int) reads the identity from the errand itself instead.
        /// </summary>
        private async Task<Response> Start(Errand errand) {
            return await AsyncTask(() => _startErrand(errand));
        }

        /// <summary>
        /// Records the created job's execution identity under the caller's id, so that
        /// JobIdOfCreatedExecution can return it later.
        /// </summary>
        private Task<Response> Create(Guid id, ItemCreationSubTask task) {
            return AsyncTask(async () => {
                Job job = await _createErrand(task);
                _createdJobIds[id] = job.ExecutionIdentity;
            });
        }

        /// <summary>
        /// Non-verb sub-tasks complete at once with an OK response and start nothing.
        /// </summary>
        public Task<Response> Start(int taskIndex) {
            return _item.SubTasks[taskIndex] is VerbSubTask st ? Start(taskIndex, st) : Task.FromResult(Response.OK());
        }

        public Task<Response> Start(int taskIndex, int errandIndex) {
            Task<Response> response;
            // Errands of checklist and item-creation sub-tasks go to the errand delegate. Other
            // kinds return OK without starting anything.
            switch (_item.SubTasks[taskIndex])
            {
                case CheckListSubTask cl:
                    response = Start(cl.Items[errandIndex]);
                    break;
                case ItemCreationSubTask ic:
                    response = Start(ic.Items[errandIndex]);
                    break;
                default:
                    response = Task.FromResult(Response.OK());
                    break;
            }

            return response;
        }

        public string TitleOfErrand(int taskIndex, int errandIndex) {
                // Sub-tasks without errands give an empty title instead of throwing. The errand
                // index is only checked by the list indexer.
                switch (_item.SubTasks[taskIndex])
                {
                    case ItemCreationSubTask ic:
                        return ic.Items[errandIndex].Text;
                    case CheckListSubTask cl:
                        return cl.Items[errandIndex].Text;
                    default:
                        return Empty;
                }
        }

        public IReadOnlyCollection<string> PillsOfSubTask(int index) {
            IReadOnlyCollection<string> pills;
            // Output sub-task pills are cast with as, so if that collection is not an
            // IReadOnlyCollection<string> the result is null, not the empty list.
            switch (_item.SubTasks[index])
            {
                case VerbSubTask st:
                    pills = st.Pills;
                    break;
                case OutputSubTask outSt:
                    pills = outSt.Pills as IReadOnlyCollection<string>;
                    break;
                default:
                    pills = EmptyListOfStrings;
                    break;
            }

            return pills;
        }

        /// <summary>
        /// Only item-creation sub-tasks accept new errands, the same kind CreateNew acts on.
        /// </summary>
        public bool CanAddErrands(int taskIndex) {
            return _item.SubTasks[taskIndex] is ItemCreationSubTask;
        }

        public bool IsErrandCompleted(int taskIndex, int index) {
            // Both cases check the count first, so an index past the end reports false instead of
            // throwing; for a checklist of 2 items, index 2 gives false. A created errand counts
            // as completed once it is no longer removable.
            bool IsErrandCompleted(){
                switch (_item.SubTasks[taskIndex])
                {
                    case CheckListSubTask cl:
                        return cl.Items.Count > index && cl.Items[index].IsCompleted;
                    case ItemCreationSubTask ic:
                        return ic.Items.Count > index && !ic.Items[index].IsRemovable;
                    default:
                        return false;
                }
            }
            return IsErrandCompleted();
        }

        public bool IsErrandRemovable(int taskIndex, int index) {
            // Unlike IsErrandCompleted, this indexes without a count check, so an out-of-range
            // index throws for item-creation sub-tasks.
            return _item.SubTasks[taskIndex] is ItemCreationSubTask ic && ic.Items[index].IsRemovable;
        }

        public IMaybe<Guid> JobIdOfCreatedExecution(int taskIndex, Guid id) {
            // The task index is not used. Lookup is by the id given to CreateNew alone, and an
            // unknown id yields none.
            return _createdJobIds.GetOrNone(id);
        }

        public ColorCode ThemeColorCode() {
            return _themeColorCode;
        }

        public IMaybe<Guid> JobIdOfRunningExecution(int taskIndex) {
            // Yields none until Start(int) has completed its delegate for this index.
            return _jobIds.GetOrNone(taskIndex);
        }

        public IMaybe<Guid> JobIdOfRunningExecution(int taskIndex, int errandIndex) {
            // Errand job identities come from the errands themselves, and a null identity becomes
            // none.
            IMaybe<Guid> JobId() {
                switch (_item.SubTasks[taskIndex])
                {
                    case CheckListSubTask cl:
                        return Actually.FromNullable(cl.Items[errandIndex].ExecutionIdentity);
                    case ItemCreationSubTask ic:
                        return Actually.FromNullable(ic.Items[errandIndex].ExecutionIdentity);
                    default:
                        return Actually.No<Guid>();
                }
            }
            return JobId();
        }
        /// <summary>
        /// For sub-tasks without errands, GetErrands returns the empty list, so any errand index
        /// throws here and in the two blurb accessors below.
        /// </summary>
        public int NumberOfBlurbs(int taskIndex, int errandIndex) {
            return GetErrands(taskIndex)[errandIndex].Blurbs.Count;
        }

        public string TitleOfBlurb(int taskIndex, int errandIndex, int blurbIndex) {
            return GetErrands(taskIndex)[errandIndex].Blurbs[blurbIndex].Key;
        }

        public string ValueOfBlurb(int taskIndex, int errandIndex, int blurbIndex) {
            return GetErrands(taskIndex)[errandIndex].Blurbs[blurbIndex].Value;
        }

        /// <summary>
        /// Removes a created errand from its parent item-creation sub-task and leaves other errands
        /// untouched. The cast throws if the parent is another kind.
        /// </summary>
        public async Task ConfirmStarted(int taskIndex, int errandIndex) {
            var errand = GetErrands(taskIndex)[errandIndex];
            if (errand is CreatedSubTaskErrand createdErrand) {
                await ((ItemCreationSubTask) errand.ParentSubTask).RemoveSubtask(createdErrand);
            }
        }

        public Task<Response> CreateNew(int taskIndex, Guid id) {
            // Other sub-task kinds return OK without creating anything or recording the id.
            return _item.SubTasks[taskIndex] is ItemCreationSubTask ic ? Create(id, ic) : Task.FromResult(Response.OK());
        }

        public async Task Remove(int taskIndex, int index) {
            if (_item.SubTasks[taskIndex] is ItemCreationSubTask t)
            {
                // Picks the errand by position from Errands, not Items, and casts it with as, so a
                // non-created errand at that position is passed on as null.
                await t.RemoveSubtask(t.Errands.ElementAt(index) as CreatedSubTaskErrand);
            }
        }
    }
}
