/*
 * Turns engine step instances into web execution-state view models for the client.
 * PreparePinnedAndHistory is the shared base: it converts pinned steps, keeping one per actual
 * step, and lists souvenir, machine-message and checkpoint entries in history order. The on-hold
 * and user-step builders call it, then set the active step and flags. Exits and interaction items
 * go through the two injected mappers, and timestamps become milliseconds since the Unix epoch in
 * UTC.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps;
using ElbeRix.Flow.Engine.Runtime.Step;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public class WebStepFactory
    {
        /// <summary>
        /// Maps one user step exit; CreateWebUserStep then sets the exit's index.
        /// </summary>
        readonly UserStepExitMapper webUserStepExitFactory;
        /// <summary>
        /// Maps interaction items to web controls, both for pinned steps and for each row of a user
        /// step.
        /// </summary>
        readonly IInteractionItemMapperExecutor interactionItemMapperExecutor;

        public WebStepFactory(UserStepExitMapper webUserStepExitFactory, IInteractionItemMapperExecutor interactionItemMapperExecutor)
        {
            this.webUserStepExitFactory = webUserStepExitFactory ?? throw new ArgumentNullException(nameof(webUserStepExitFactory));
            this.interactionItemMapperExecutor = interactionItemMapperExecutor ?? throw new ArgumentNullException(nameof(interactionItemMapperExecutor));
        }

        /// <summary>
        /// Throws only for a null pinned step. ActualStepId holds the step's identity, which
        /// PreparePinnedAndHistory groups by, while StepId is the instance's own identity. The
        /// background color is looked up in the session's active theme by the step's color index.
        /// </summary>
        public WebPinnedStep CreateWebPinnedStep(IWebSession webSession, PinnedStepInstance pinnedStepInstance)
        {
            if (pinnedStepInstance == null)
            {
                throw new ArgumentNullException(nameof(pinnedStepInstance));
            }

            return new WebPinnedStep
            {
                ActualStepId = pinnedStepInstance.Step.Identity.ToString(),
                StepId = pinnedStepInstance.Identity.ToString(),
                Controls = interactionItemMapperExecutor.MapFrom(pinnedStepInstance.InteractionItems).ToList(),
                BackgroundColor = webSession.CurrentFlowSession.ActiveTheme.HexCodeForIndexOrFirstOrEmpty(pinnedStepInstance.BackgroundColorIndex),
                IconStringName = pinnedStepInstance.IconStringName
            };
        }

        /// <summary>
        /// The timestamp is converted to UTC and given as milliseconds since the Unix epoch; a
        /// checkpoint one second after the epoch yields 1000.
        /// </summary>
        public WebCheckPoint CreateCheckpoint(CheckpointStepInstance checkpointStepInstance)
        {
            return new WebCheckPoint
            {
                Text = checkpointStepInstance.Text,
                Title = checkpointStepInstance.Title,
                Timestamp = checkpointStepInstance.Timestamp.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds
            };
        }

        public WebMachineStep CreateMachineStep(MachineStepInstance machineStepInstance)
        {
            return new WebMachineStep
            {
                ClientMessage = machineStepInstance.ClientMessage,
                StepId = machineStepInstance.Identity.ToString(),
                Timestamp = machineStepInstance.Timestamp.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds
            };
        }

        public WebExecutionState PreparePinnedAndHistory(IWebSession webSession, string identity, IEnumerable<WorkflowStepInstance> history)
        {
            if (identity == null) throw new ArgumentNullException(nameof(identity));

            // History is enumerated twice, once for pinned steps and once for history entries, so
            // it is materialized once unless it already is a list; a null history throws from
            // ToList.
            IList<WorkflowStepInstance> historyCollection;
            if (history is IList<WorkflowStepInstance>) historyCollection = (IList<WorkflowStepInstance>)history;
            else historyCollection = history.ToList();

            var allPinnedSteps = historyCollection.OfType<PinnedStepInstance>().ToList();

            // GroupBy keeps groups in first-appearance order and elements in source order. So pins
            // A1, B1, A2 of actual steps A and B yield [A2, B1]: the latest pin of each step,
            // placed where that step was first pinned.
            var state = new WebExecutionState {
                JobIdentity = identity,
                // Копируем последние закреплённые шаги
                NewPinnedSteps = allPinnedSteps
                    .Select(step => CreateWebPinnedStep(webSession, step))
                    .GroupBy(p => p.ActualStepId)
                    // Берём самый последний, в случае, если мы начитали повторяющихся закреплений, которые обновились
                    .Select(g => g.Last())
                    .ToList()
            };

            // Копируем историю пройденных пользовательских шагов
            foreach (var stepInstance in historyCollection)
            {
                // Each step adds at most one history entry, taken from the first branch it
                // matches, and steps matching none are skipped.
                if (stepInstance.IsUser() && stepInstance.AsUser().HasSouvenir)
                {
                    state.NewHistorySteps.Add(CreateSouvenirStep(stepInstance.AsUser()));
                }
                else if (stepInstance.IsMachine() && !String.IsNullOrEmpty(stepInstance.AsMachine().ClientMessage))
                {
                    state.NewHistorySteps.Add(CreateMachineStep(stepInstance.AsMachine()));
                }
                else if (stepInstance.IsCheckpoint())
                {
                    state.NewHistorySteps.Add(CreateCheckpoint(stepInstance.AsCheckpoint()));
                }
            }

            // These defaults stay in the result unless a caller changes them; CanCancel and
            // ActiveStep are not set here.
            state.CanMoveBack = true;
            state.CanMoveForward = true;
            state.IsCompleted = false;
            
            return state;
        }

        /// <summary>
        /// Создание объекта состояния ожидания для вывода клиенту
        /// </summary>
        public WebExecutionState CreateOnHoldWebExecutionState(IWebSession webSession, string executionIdentity, IEnumerable<WorkflowStepInstance> history, bool canCancel)
        {
            // On hold, the active step is a placeholder on-hold step, and CanCancel comes from the
            // caller.
            var state = PreparePinnedAndHistory(webSession, executionIdentity, history);

            state.ActiveStep = new WebOnHoldStep();
            state.CanMoveBack = true;
            state.CanMoveForward = true;
            state.IsCompleted = false;
            state.IsOnHold = true;
            state.CanCancel = canCancel;

            return state;
        }

        /// <summary>
        /// Формируем объект инстанса для передачи клиенту в виде "Выполнено"
        /// </summary>
        public WebExecutionState CreateUserStepWebExecutionState(IWebSession webSession, string identity, UserStepInstance current, IEnumerable<WorkflowStepInstance> history, UserStepInstance oldestReachableOrNull, bool canCancel)
        {
            var state = PreparePinnedAndHistory(webSession, identity, history);

            // With no current user step the state is only marked completed: no active step or
            // oldest reachable id is set, and CanCancel keeps its default.
            if (current != null)
            {
                state.ActiveStep = CreateWebUserStep(current.AsUser());

                // Null when no oldest reachable step is given.
                state.OldestReachableHistoryStepId = oldestReachableOrNull != null
                                                            ? oldestReachableOrNull.Identity.ToString()
                                                            : null;

                state.CanMoveBack = true;
                state.CanMoveForward = true;
                state.IsCompleted = false;
                state.CanCancel = canCancel;
            }
            else
            {
                state.IsCompleted = true;
            }
            

            return state;
        }

        /// <summary>
        /// Text is empty when there is no souvenir; detail blurbs are copied as key and value pairs
        /// only when a souvenir exists.
        /// </summary>
        protected WebSouvenirStep CreateSouvenirStep(UserStepInstance stepInstance)
        {
            var souvenirStep = new WebSouvenirStep
            {
                Text = stepInstance.Souvenir?.Text ?? "",
                Timestamp = stepInstance.Timestamp.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds,
                StepId = stepInstance.Identity.ToString()
            };

            if (stepInstance.Souvenir != null)
            {
                souvenirStep.DetailBlurbs = stepInstance.Souvenir.Blurbs.Select(b => new ViewModels.SubTasks.WebBlurb() { Key = b.Key, Value = b.Value }).ToList();
            }

            return souvenirStep;
        }

        protected WebUserStep CreateWebUserStep(UserStepInstance stepInstance)
        {
            // Null input raises FlowClientUserMessageException rather than ArgumentNullException.
            if (stepInstance == null) throw new FlowClientUserMessageException("Step instance cannot be null");

            var webStep = new WebUserStep
                          {
                              Identifier = stepInstance.Identity
                          };

            // Exits are indexed by position, so the third exit gets ExitIndex 2; the sequence is
            // listed once so it can be indexed.
            var exits = (stepInstance.Exits as IList<UserStepExit>) ?? stepInstance.Exits.ToList();
            for (var i = 0; i < exits.Count; i++)
            {
                var webExit = webUserStepExitFactory.MapFrom(exits[i]);
                webExit.ExitIndex = i;

                webStep.Exits.Add(webExit);
            }

            // В объект для веб-выводе элементы строк выводятся по-одному;
            // в объекте же IUserStep эта структура "схлопнута" для экономии памяти и удобства мэпинга при сериализации
            var interactionItemBatches = stepInstance.GetInteractionItems(LayoutDimension.FourColumn);
            // Each batch for the four-column layout becomes one row, keeping batch order and the
            // mapper's control order within the row.
            foreach (var itemBatch in interactionItemBatches)
            {
                var webRow = new WebBaseRow()
                {
                    Controls = interactionItemMapperExecutor.MapFrom(itemBatch).ToList()
                };
                webStep.Rows.Add(webRow);
            }

            return webStep;
        }
    }
}
