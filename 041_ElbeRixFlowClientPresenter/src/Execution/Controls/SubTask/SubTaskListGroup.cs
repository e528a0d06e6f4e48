/*
 * Builds the controls for a sub-task list in one of two layouts. With exactly one sub-task that
 * has errands and cannot take new ones, the group is a header followed by one inline control per
 * errand. Otherwise each sub-task becomes a list item, and its errand list is shown only on
 * demand. All presenters in a group share one load mask.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask
{
    public class SubTaskListGroup : IControlGroup
    {
        public static SubTaskListGroup Create(ISubTaskListQuerist querist, ISubTaskListMutator mutator, IControlPresenterFactory presenterFactory)
        {
            // For example, one sub-task with 3 errands and no adding gives 4 controls, a header
            // plus 3 inline errands. Two sub-tasks give 2 list items instead.
            if (ShouldCreateInlineItems(querist))
            {
                return CreateInline(querist, mutator, presenterFactory);
            }

            return CreateWithDisclosure(querist, mutator, presenterFactory);
        }

        private static SubTaskListGroup CreateInline(ISubTaskListQuerist querist, ISubTaskListMutator mutator, IControlPresenterFactory presenterFactory)
        {
            // Index 0 is hard-coded here and below. ShouldCreateInlineItems has already checked
            // that there is exactly one sub-task.
            var subTaskInlineHeaderBridge = new SubTaskInlineHeaderBridge(querist, 0);
            var subTaskInlineHeaderPresenter = presenterFactory.CreateSubtaskInlineHeaderPresenter(subTaskInlineHeaderBridge);
            var subtaskInlineHeaderSelector = new SubTaskInlineHeaderSelector(subTaskInlineHeaderPresenter);

            var loadMask = new ObservableLoadMask();
            // A single bridge serves as both querist and mutator for every inline errand
            // presenter.
            var bridge = new SubTaskErrandListBridge(querist, mutator, 0);
            // This query is lazy. The presenters are created once, when the constructor calls
            // ToList.
            var subtaskInlineErrandSelectors = Enumerable.Range(0, querist.NumberOfErrands(0))
                .Select(i => presenterFactory.CreateSubtaskInlineErrandPresenter(bridge, bridge, i, loadMask))
                .Select(presenter => new SubTaskInlineErrandSelector(presenter));
            return new SubTaskListGroup(
                Monads.Yield<IControlSelector>(subtaskInlineHeaderSelector).Concat(subtaskInlineErrandSelectors)
            );
        }

        private static SubTaskListGroup CreateWithDisclosure(ISubTaskListQuerist querist, ISubTaskListMutator mutator, IControlPresenterFactory presenterFactory)
        {
            var loadMask = new ObservableLoadMask();
            // There is one bridge per sub-task index. The same bridge is passed as both querist
            // and mutator.
            var selectors = Enumerable.Range(0, querist.NumberOfSubTasks())
                .Select(i => new SubTaskListItemBridge(querist, mutator, i))
                .Select(bridge => presenterFactory.CreateSubTaskListItemPresenter(bridge, bridge, loadMask, () =>
                {
                    // The factory lambda builds a fresh errand-list bridge and presenter each time
                    // it is invoked. It uses the item's index and the group's shared load mask.
                    var errandListBridge = new SubTaskErrandListBridge(querist, mutator, bridge.Index());
                    return presenterFactory.CreateSubTaskErrandListPresenter(errandListBridge, errandListBridge, loadMask);
                }))
                .Select(presenter => new SubTaskListItemSelector(presenter));
            return new SubTaskListGroup(selectors);
        }

        private static bool ShouldCreateInlineItems(ISubTaskListQuerist querist)
        {
            // All three conditions must hold. Zero errands, or the ability to add errands,
            // switches the group to the disclosure layout.
            return querist.NumberOfSubTasks() == 1 &&
                   querist.NumberOfErrands(0) > 0 &&
                   !querist.CanAddErrands(0);
        }

        private SubTaskListGroup(System.Collections.Generic.IEnumerable<IControlSelector> selectors)
        {
            // The selectors are materialised once, so ControlSelectors returns the same presenter
            // instances on every call.
            _selectors = selectors.ToList();
        }

        public System.Collections.Generic.IEnumerable<IControlSelector> ControlSelectors()
        {
            return _selectors;
        }

        public bool WantsRefresh()
        {
            // Returns true in every case, regardless of the group's state.
            return true;
        }

        private readonly System.Collections.Generic.IReadOnlyList<IControlSelector> _selectors;
    }
}
