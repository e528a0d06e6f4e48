/*
 * Builds the selectors for one list-selection control in one of four layouts: an empty prompt with
 * a no-data indicator, an inline list of category and row selectors, a single grouped list
 * presenter, or a disclosure button paired with a list presenter. Each non-empty layout wraps the
 * mutator in an ObservableListSelectionMutator, so selection changes reach the views. They arrive
 * either as per-row receiver signals or as membership updates pushed through the update receiver.
 * In the inline and disclosure layouts, scanned values go through HandleScannedValue and complete
 * the control only in single selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public class ListSelectionGroup : IControlGroup
    {
        /// <summary>
        /// Counted by TotalAmountOfRows, which adds one row per titled category. So 14 items under
        /// one titled category make 15 rows and still fit.
        /// </summary>
        private const int MaximumRowsForInlineList = 15;

        /// <summary>
        /// In the disclosure layout this list keeps being edited after construction as items are
        /// chosen and removed.
        /// </summary>
        private readonly IReadOnlyCollection<IControlSelector> _selectors;

        /// <summary>
        /// An empty visible row count gives the empty layout, even if the total count is not zero.
        /// Otherwise ShouldDisplayInline picks inline or disclosure, and the presenter mode flag
        /// picks between the grouped list and the per-row inline layout.
        /// </summary>
        public static ListSelectionGroup Create(
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            IControlPresenterFactory presenterFactory,
            Guid controlGroupId,
            IControlGroupUpdateReceiver updateReceiver,
            IControlCompletedListener controlCompletedListener,
            bool isDominant,
            bool hasDefaultExit,
            IFeedbackService errorFeedbackService,
            Func<bool> shouldTakeFocus)
        {
            if (!HasRows(querist))
            {
                return CreateEmpty(querist, mutator, presenterFactory, controlGroupId, updateReceiver);
            }

            if (ShouldDisplayInline(querist, isDominant, hasDefaultExit))
            {
                return presenterFactory.ControlPresenterMode.HasFlag(ControlPresenterModes.ListSelectionGrouped)
                    ? CreateGroupedInline(querist, mutator, presenterFactory, controlCompletedListener, shouldTakeFocus)
                    : CreateInline(controlGroupId, querist, mutator, presenterFactory, updateReceiver, controlCompletedListener, errorFeedbackService);
            }

            return CreateWithDisclosure(querist, mutator, presenterFactory, controlGroupId, updateReceiver, controlCompletedListener, errorFeedbackService);
        }

        private static bool HasRows(IListSelectionQuerist querist)
        {
            return querist.CurrentVisibleAmountOfRows() > 0;
        }

        /// <summary>
        /// An explicit Inline or Button mode wins; in any other mode only a dominant group goes
        /// inline. Multi-selection then needs at most 15 total rows, while single selection also
        /// goes inline above that limit when a default exit exists. For example, with 20 rows and a
        /// default exit, single selection goes inline, while multi-selection gets the disclosure
        /// button.
        /// </summary>
        private static bool ShouldDisplayInline(IListSelectionQuerist querist, bool isDominant, bool hasDefaultExit)
        {
            if (querist.Mode() == ListInlineMode.Inline)
            {
                return true;
            }

            if (querist.Mode() == ListInlineMode.Button)
            {
                return false;
            }

            if (!isDominant)
            {
                return false;
            }

            if (querist.AllowMultiSelection())
            {
                return !ExceedsMaximumRowsForInlineList(querist);
            }

            return hasDefaultExit || !ExceedsMaximumRowsForInlineList(querist);
        }

        private static bool ExceedsMaximumRowsForInlineList(IListSelectionQuerist querist)
        {
            return querist.TotalAmountOfRows() > MaximumRowsForInlineList;
        }

        private static ListSelectionGroup CreateEmpty(
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            IControlPresenterFactory presenterFactory,
            Guid controlGroupId,
            IControlGroupUpdateReceiver updateReceiver)
        {
            // Because searchable is true, the prompt selector is always added here, even with
            // empty prompt text. Scanned values are discarded by the empty handler.
            var selectors = new GroupMemberList();
            AddPrompt(controlGroupId, querist, mutator, selectors, presenterFactory, updateReceiver, true, (sender, value) => { });
            selectors.Add(new GenericNoDataIndicatorSelector(presenterFactory.CreateNoDataIndicatorPresenter()));
            return new ListSelectionGroup(selectors);
        }

        private static ListSelectionGroup CreateInline(
            Guid controlGroupId,
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            IControlPresenterFactory presenterFactory,
            IControlGroupUpdateReceiver updateReceiver,
            IControlCompletedListener controlCompletedListener,
            IFeedbackService errorFeedbackService)
        {
            // Holds one receiver per row position, shared between that row's presenter and the
            // mutator callbacks; publishing it signals the row that its state changed.
            var stateChangeReceivers = new Dictionary<ListSelectionPosition, Receiver>();

            // Holds the last single-selection position, so AfterConfirmed can signal the old row
            // when another row is confirmed. It starts as none when nothing is selected.
            var currentPosition = Actually
                .If(querist.SelectedPositions().Any())
                .Then(() => querist.SelectedPositions().First());

            var filterReceiver = new Receiver<string>();

            // Reassigning the parameter routes the prompt, categories and rows below through the
            // observable wrapper, so each select or deselect signals the affected row. Positions
            // whose row was never created are skipped by GetOrNone.
            mutator = new ObservableListSelectionMutator(
                mutator,
                querist,
                position => stateChangeReceivers.GetOrNone(position).IfSome(rec => rec.Publish()),
                position => stateChangeReceivers.GetOrNone(position).IfSome(rec => rec.Publish()));

            // This prompt is searchable and shares filterReceiver, so filter text produced by any
            // scan in this layout reaches the prompt's filter command.
            var prompt = CreatePrompt(controlGroupId, querist, mutator, presenterFactory, updateReceiver, true, (sender, value) =>
                mutator.HandleScannedValue(
                    value,
                    () =>
                    {
                        // Single selection completes the control on a successful scan;
                        // multi-selection does not complete it here.
                        if (!querist.AllowMultiSelection())
                        {
                            controlCompletedListener.ControlCompleted(sender);
                        }
                    },
                    errorFeedbackService.Notify,
                    filterReceiver.Publish),
                filterReceiver);

            // These caches keep exactly one selector per category and per position, created lazily
            // the first time the item collection asks for one.
            var categories = new Dictionary<ListSelectionCategoryPosition, IControlSelector>();
            var rows = new Dictionary<ListSelectionPosition, IControlSelector>();
            // Declared before assignment so the category toggle callbacks can refer to items; by
            // the time a toggle callback runs, items must already be assigned.
            ListSelectionItemCollection<IControlSelector> items = null;
            items = new ListSelectionItemCollection<IControlSelector>(
                prompt.ToSome(),
                querist,
                mutator,
                category1 => categories.GetOrAdd(category1, cat =>
                {
                    // A tap or long tap on the category toggles it in the item collection, and the
                    // result is pushed as an update for this control group.
                    var catBridge = new ListSelectionInlineCategoryBridge(
                        cat,
                        querist,
                        () => updateReceiver.Update(controlGroupId, items.ToggleCategory(cat)),
                        () => updateReceiver.Update(controlGroupId, items.LongToggleCategory(cat)));
                    var categoryPresenter = presenterFactory.CreateListSelectionInlineCategoryPresenter(catBridge, catBridge, (sender, value) =>
                        mutator.HandleScannedValue(
                            value,
                            () =>
                            {
                                if (!querist.AllowMultiSelection())
                                {
                                    controlCompletedListener.ControlCompleted(sender);
                                }
                            },
                            errorFeedbackService.Notify,
                            filterReceiver.Publish));

                    return new ListSelectionInlineCategorySelector(categoryPresenter);
                }),
                pos => rows.GetOrAdd(pos, position =>
                {
                    // Only single selection needs this step. The previously selected row is
                    // signaled, then the selection is reread from the querist. For example, with
                    // row 2 selected, confirming row 5 signals row 2's receiver and sets
                    // currentPosition to row 5.
                    void AfterConfirmed(ListSelectionPosition select)
                    {
                        if (querist.AllowMultiSelection())
                        {
                            return;
                        }

                        currentPosition.IfSome(oldPos => stateChangeReceivers.GetOrNone(oldPos).IfSome(rec => rec.Publish()));
                        currentPosition = Actually.If(querist.SelectedPositions().Any()).Then(() => querist.SelectedPositions().First());
                    }
                    var itemBridge = new ListSelectionInlineItemBridge(
                        querist,
                        mutator,
                        position,
                        AfterConfirmed);
                    // The row's receiver is registered under its position here, and only here. The
                    // mutator callbacks and AfterConfirmed can find a receiver only after its row
                    // has been built.
                    var rowPresenter = presenterFactory.CreateListSelectionInlineItemPresenter(
                        itemBridge,
                        itemBridge,
                        stateChangeReceivers.GetOrAdd(itemBridge.Position, () => new Receiver()),
                        controlCompletedListener,
                        (sender, value) =>
                            mutator.HandleScannedValue(
                                value,
                                () =>
                                {
                                    if (!querist.AllowMultiSelection())
                                    {
                                        controlCompletedListener.ControlCompleted(sender);
                                    }
                                },
                                errorFeedbackService.Notify,
                                filterReceiver.Publish)
                    );

                    // The selector type is fixed when the row is first created, based on the
                    // multi-selection setting at that moment.
                    return querist.AllowMultiSelection()
                        ? new ListSelectionInlineItemSelectorMulti(rowPresenter)
                        : new ListSelectionInlineItemSelectorSingle(rowPresenter);
                }));

            return new ListSelectionGroup(items);
        }

        private static ListSelectionGroup CreateGroupedInline(
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            IControlPresenterFactory presenterFactory,
            IControlCompletedListener controlCompletedListener,
            Func<bool> shouldTakeFocus)
        {
            var selectors = new GroupMemberList();

            // The observable wrapper feeds these receivers, so the list presenter learns of every
            // select and deselect made through observableMutator.
            var selectedReceiver = new Receiver<ListSelectionPosition>();
            var deselectedReceiver = new Receiver<ListSelectionPosition>();

            var observableMutator = new ObservableListSelectionMutator(
                mutator,
                querist,
                select => { selectedReceiver.Publish(select); },
                deselect => { deselectedReceiver.Publish(deselect); });

            var updateReceiver = new Receiver();
            // shouldTakeFocus is evaluated once, when the group is built, not each time the list
            // is shown.
            var listPresenter = presenterFactory
                .CreateListSelectionListPresenter(
                    querist,
                    observableMutator,
                    selectedReceiver,
                    deselectedReceiver,
                    updateReceiver,
                    shouldTakeFocus());
            // Anything the list presenter publishes on this local receiver completes the control,
            // with the list presenter as the sender.
            updateReceiver.Subscribe(() => { controlCompletedListener.ControlCompleted(listPresenter); });
            selectors.Add(new ListSelectionListSelector(listPresenter));
            return new ListSelectionGroup(selectors);
        }

        private static ListSelectionGroup CreateWithDisclosure(
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            IControlPresenterFactory presenterFactory,
            Guid controlGroupId,
            IControlGroupUpdateReceiver updateReceiver,
            IControlCompletedListener controlCompletedListener,
            IFeedbackService errorFeedbackService)
        {
            // Members appear in this order: the optional prompt, the disclosure button, then, in
            // multi-selection, one chosen-item selector per selected position.
            var selectors = new GroupMemberList();

            // Called as a chosen item's delete action. It deselects through the unwrapped mutator,
            // so the observable deselect handler below does not run, and the chosen item has to be
            // removed here instead.
            void OnItemDeselected(ListSelectionPosition position)
            {
                mutator.Deselect(position);
                if (querist.AllowMultiSelection())
                {
                    updateReceiver.Update(
                        controlGroupId,
                        selectors.RemoveFirstWhere<ListSelectionChosenItemSelector>(
                            item => item.Position.Equals(position)
                        )
                    );
                }
            }
            
            // The button is looked up by type at call time; its index is 0 without a prompt and 1
            // with one.
            void SelectDisclosureButton()
            {
                updateReceiver.Update(
                        controlGroupId,
                        selectors.FirstIndexWhere(s => s is ListSelectionDisclosureButtonSelector),
                        1,
                        1
                    );
            }

            var selectedReceiver = new Receiver<ListSelectionPosition>();
            var deselectedReceiver = new Receiver<ListSelectionPosition>();

            var observableMutator = new ObservableListSelectionMutator(
                mutator,
                querist,
                select =>
                {
                    // Multi-selection appends a chosen-item selector and reports the addition;
                    // single selection only reports the button. In both cases the list presenter
                    // is then told through selectedReceiver.
                    if (querist.AllowMultiSelection())
                    {
                        updateReceiver.Update(
                            controlGroupId,
                            selectors.Add(
                                CreateItem(
                                    querist,
                                    mutator,
                                    select, 
                                    OnItemDeselected,
                                    presenterFactory
                                )
                            )
                        );
                    }
                    else
                    {
                        SelectDisclosureButton();
                    }

                    selectedReceiver.Publish(select);
                },
                deselect =>
                {
                    // Mirrors the select handler: the matching chosen item is removed and the
                    // removal is reported, or the button is reported.
                    if (querist.AllowMultiSelection())
                    {
                        updateReceiver.Update(
                            controlGroupId,
                            selectors.RemoveFirstWhere<ListSelectionChosenItemSelector>(
                                item => item.Position.Equals(deselect)
                            )
                        );
                    }
                    else
                    {
                        SelectDisclosureButton();
                        
                    }
                    
                    deselectedReceiver.Publish(deselect);
                });

            var filterReceiver = new Receiver<string>();
            // Because searchable is false, a prompt appears only when its text is non-empty.
            // AddPrompt gives it a receiver of its own, so filterReceiver here drives the list and
            // the button rather than the prompt.
            AddPrompt(controlGroupId, querist, observableMutator, selectors, presenterFactory, updateReceiver, false, (sender, value) =>
                observableMutator.HandleScannedValue(
                    value,
                    () =>
                    {
                        if (!querist.AllowMultiSelection())
                        {
                            controlCompletedListener.ControlCompleted(sender);
                        }
                    },
                    errorFeedbackService.Notify,
                    filterReceiver.Publish
                ));
            var autoOpenReceiver = new Receiver();
            // Unlike the grouped layout, this list is never asked to take focus on creation.
            var listPresenter = presenterFactory.CreateListSelectionListPresenter(
                querist,
                observableMutator,
                selectedReceiver,
                deselectedReceiver,
                autoOpenReceiver,
                false
            );
            var bridge = new ListSelectionDisclosureButtonBridge(querist);
            var buttonPresenter = presenterFactory.CreateListSelectionDisclosureButtonPresenter(
                bridge,
                listPresenter,
                (sender, value) =>
                    observableMutator.HandleScannedValue(
                        value,
                        () =>
                        {
                            if (!querist.AllowMultiSelection())
                            {
                                controlCompletedListener.ControlCompleted(sender);
                            }
                        },
                        errorFeedbackService.Notify,
                        filterReceiver.Publish
                    )
            );
            // Filter text from a scan is applied to the list, and then the button's click command
            // is started as if the button had been tapped.
            filterReceiver.Subscribe(s =>
            {
                listPresenter.OnChangeFilter.Start(s);
                buttonPresenter.OnClicked.Start();
            });
            var button = new ListSelectionDisclosureButtonSelector(buttonPresenter);
            // A publish from the list presenter completes the control, with the button presenter
            // as the sender.
            autoOpenReceiver.Subscribe(() => { controlCompletedListener.ControlCompleted(buttonPresenter); });
            selectors.Add(button);

            // Positions already selected at build time get chosen items after the button, the same
            // place where new selections are appended.
            if (querist.AllowMultiSelection())
            {
                selectors.AddRange(querist.SelectedPositions().Select(p => CreateItem(
                    querist,
                    mutator,
                    p,
                    OnItemDeselected,
                    presenterFactory
                )));
            }

            return new ListSelectionGroup(selectors);
        }

        /// <summary>
        /// The prompt bridge reports the previous row count, and the update carries 1, that count
        /// and the new visible count. For example, a change that cuts 12 visible rows to 3 sends 1,
        /// 12, 3.
        /// </summary>
        private static IControlSelector CreatePrompt(
            Guid controlGroupId,
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            IControlPresenterFactory presenterFactory,
            IControlGroupUpdateReceiver updateReceiver,
            bool searchable,
            Action<IControlPresenter, string> handleScanned,
            Receiver<string> filterReceiver)
        {
            var promptBridge =
                new ListSelectionPromptBridge(querist, mutator, searchable, previousAmountOfRows =>
                    updateReceiver.Update(controlGroupId, 1, previousAmountOfRows, querist.CurrentVisibleAmountOfRows()));
            var promptPresenter = presenterFactory.CreateListSelectionPromptPresenter(promptBridge, promptBridge,
                handleScanned);
            filterReceiver.Subscribe(promptPresenter.OnChangeFilter.Start);
            return new ListSelectionPromptSelector(promptPresenter);
        }

        private static void AddPrompt(
            Guid controlGroupId,
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            GroupMemberList selectors,
            IControlPresenterFactory presenterFactory,
            IControlGroupUpdateReceiver updateReceiver,
            bool searchable,
            Action<IControlPresenter, string> handleScanned)
        {
            // An empty prompt is skipped only when it is not searchable; a searchable prompt is
            // shown even without text.
            if (string.IsNullOrEmpty(querist.Prompt()) && !searchable)
            {
                return;
            }

            selectors.Add(CreatePrompt(
                controlGroupId,
                querist,
                mutator,
                presenterFactory,
                updateReceiver,
                searchable,
                handleScanned,
                new Receiver<string>()));
        }

        /// <summary>
        /// Chosen items are built on the unwrapped mutator, and their delete action is
        /// OnItemDeselected, which handles the removal itself.
        /// </summary>
        private static ListSelectionChosenItemSelector CreateItem(
            IListSelectionQuerist querist,
            IListSelectionMutator mutator,
            ListSelectionPosition position,
            Action<ListSelectionPosition> deleteAction,
            IControlPresenterFactory presenterFactory)
        {
            var itemBridge = new ListSelectionChosenItemBridge(querist, mutator, position, deleteAction);
            return new ListSelectionChosenItemSelector(
                presenterFactory.CreateListSelectionChosenItemPresenter(itemBridge, itemBridge),
                position);
        }

        private ListSelectionGroup(IReadOnlyCollection<IControlSelector> selectors)
        {
            _selectors = selectors;
        }

        /// <summary>
        /// Iterates the stored collection at enumeration time rather than a copy taken at
        /// construction, so disclosure-layout edits made before enumeration are included.
        /// </summary>
        public IEnumerable<IControlSelector> ControlSelectors()
        {
            foreach (var selector in _selectors)
            {
                yield return selector;
            }
        }

        /// <summary>
        /// Always false; layout changes are pushed through the update receivers instead.
        /// </summary>
        public bool WantsRefresh() => false;
    }
}
