/*
 * Runs one execution of a workflow, keeping all of its run state in a WorkflowTrinkets store. The
 * constructor seeds that store with the execution's identity and context values: users, custom
 * properties, client information and encodings. MoveNextAsync writes user input into the store,
 * then MoveUntilBreakAsync calls MoveStepAsync repeatedly until it reaches a user step, an end
 * step or no next step. Each move saves and exits the old step, enters the new one and pushes a
 * step model to the listener. A failed move is wrapped with step details and gets a snapshot of
 * the store attached; unless the run is forward-only, it is then walked back to the step instance
 * it started from. ReplayAsync rebuilds the models of recorded steps without re-entering them, and
 * public values are recomputed after forward moves, replays and moves back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ElbeRix.Common;
using ElbeRix.Common.Log;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Common.Exceptions;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Execution;
using ElbeRix.Workflow.Steps;
using ElbeRix.Workflow.Trinkets;
using Newtonsoft.Json;

namespace ElbeRix.Workflow
{
    /// <summary>
    /// With opt-in JSON, only SwitchOnlineFault and __Trinkets are written; the read-only views
    /// below are derived from the store and are not serialized themselves.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.OptIn)]
    public class WorkflowExecution
    {
        /// <summary>
        /// Each member's name is published under clientTypes or clientSizes through Enum.GetNames,
        /// so renaming a member changes the strings that steps see.
        /// </summary>
        public enum ClientTypes { Android, iOS, WindowsCE, Windows, Machine, Web }
        public enum ClientSizes { Small, Large, None }

        /// <summary>
        /// Passes null for the first eight parameters so every fallback in the main constructor
        /// applies, giving an empty Workflow and language "en", not offline, not forward-only, with
        /// client type Machine and size None.
        /// </summary>
        public WorkflowExecution() : this(null, null, null, null, null, null, null, null)
        {
        }
        public WorkflowExecution(Workflow workflow = null, string userName = null,
            string deviceId = null, string languageCode = null, Dictionary<string, string> systemUsers = null,
            Dictionary<string, CustomProperty> environmentCustomProperties = null,
            Dictionary<string, CustomProperty> userCustomProperties = null,
            IDictionary<string, Trinket> startTrinkets = null, bool isOffline = false, bool moveForwardOnly = false,
            ClientTypes clientType = ClientTypes.Machine, ClientSizes clientSize = ClientSizes.None)
        {
            workflow = workflow ?? new Workflow();
            languageCode = languageCode ?? "en";
            startTrinkets = startTrinkets ?? new Dictionary<string, Trinket>();
            // The start name is taken from workflow.Name with the requested language code and the
            // workflow's default code, in that order.
            var workflowStartName = workflow.Name.FirstOrEmpty(languageCode, workflow.DefaultLanguageCode).ToString();

            // Every construction draws a new ExecutionId; an instance filled by a serializer
            // instead takes its store, and so its id, from the __Trinkets setter.
            Trinkets = new WorkflowTrinkets(startTrinkets)
            {
                CurrentExecution =
                {
                    WorkflowId = workflow.Guid,
                    ExecutionId = Guid.NewGuid(),
                    LanguageCode = languageCode,
                    LanguageCodes = new List<string> { languageCode, workflow.DefaultLanguageCode },
                    DisplayName = string.Empty,
                    WorkflowName = workflowStartName,
                    ForwardOnly = moveForwardOnly,
                },
            };
            // The current step gets an instance guid even before any step has been entered.
            Trinkets.CurrentStep.StepInstanceGuid = Guid.NewGuid();
            Trinkets.CurrentStep.StepGuid = new Guid();

            // Keys lose every non-word character, and keys that then collide are numbered by their
            // order in the group: "john.doe" and "john-doe" both become "johndoe", so the first
            // keeps "johndoe" and the second becomes "johndoe1".
            var systemUsersFlattened = (systemUsers ?? new Dictionary<string, string>())
                .Select(x => new KeyValuePair<string, string>(
                    Regex.Replace(x.Key, @"\W", string.Empty), // Remove special characters from dictionary keys
                    x.Value))
                .GroupBy(c => c.Key)
                .SelectMany(xs => xs.Select((x, idx) => new KeyValuePair<string, string>(x.Key + (idx == 0 ? string.Empty : idx.ToString(CultureInfo.InvariantCulture)), x.Value)))
                .OrderBy(x => x.Key)
                .ToDictionary(x => x.Key, x => x.Value);

            // The environment and user records are added only when their dictionaries are given,
            // while the entries below are always written.
            if (environmentCustomProperties != null)
                Trinkets["environment"] = ExtractCustomProperties(environmentCustomProperties);

            if (userCustomProperties != null)
                Trinkets["user"] = ExtractCustomProperties(userCustomProperties);

            Trinkets["systemUsers"] = new RecordTrinket(systemUsersFlattened
                .ToDictionary(x => x.Key, x => (Trinket)new StringTrinket(x.Value)));
            Trinkets["userId"] = new StringTrinket(userName ?? string.Empty);
            // Only this copy is trimmed and lower-cased; CurrentExecution.LanguageCode keeps the
            // raw value, so " EN " gives "en" here but " EN " there.
            Trinkets["userLanguageCode"] = new StringTrinket(languageCode.Trim().ToLowerInvariant());
            Trinkets["deviceId"] = new StringTrinket(deviceId ?? string.Empty);
            Trinkets["isOffline"] = new BooleanTrinket(isOffline);
            // Code pages come from the .NET encodings (UTF8 65001, UTF16 little-endian 1200, ASCII
            // 20127), and Windows-1252 is given directly as a number.
            Trinkets["encodings"] = new RecordTrinket(new Dictionary<string, SimpleTrinket>
            {
                {"UTF8", new NumericTrinket(Encoding.UTF8.CodePage)},
                {"UTF16", new NumericTrinket(Encoding.Unicode.CodePage)},
                {"Windows1252", new NumericTrinket(1252)},
                {"ASCII", new NumericTrinket(Encoding.ASCII.CodePage)},
            });
            Trinkets["clientType"] = new StringTrinket(clientType.ToString());
            // Each name is both key and value, so clientTypes.Web holds "Web", the same string
            // that clientType holds when the client is Web.
            Trinkets["clientTypes"] = new RecordTrinket(Enum.GetNames(typeof(ClientTypes))
                .ToDictionary(n => n, n => new StringTrinket(n)));
            Trinkets["clientSize"] = new StringTrinket(clientSize.ToString());
            Trinkets["clientSizes"] = new RecordTrinket(Enum.GetNames(typeof(ClientSizes))
                .ToDictionary(n => n, n => new StringTrinket(n)));
        }

        /// <summary>
        /// XML goes through the __Trinkets element instead, and this property has no JsonProperty,
        /// so opt-in JSON skips it as well.
        /// </summary>
        [XmlIgnore]
        public WorkflowTrinkets Trinkets { get; private set; }

        /// <summary>
        /// These views read the store on each access, so they follow any store that is assigned
        /// later through __Trinkets.
        /// </summary>
        public Guid Guid { get { return Trinkets.CurrentExecution.ExecutionId; } }
        public Guid WorkflowGuid { get { return Trinkets.CurrentExecution.WorkflowId; } }
        public string LanguageCode { get { return Trinkets.CurrentExecution.LanguageCode; } }
        public Dictionary<string, string> PublicValues { get { return Trinkets.PublicValues; } }

        public string WorkflowName { get { return Trinkets.CurrentExecution.WorkflowName; } }
        public string DisplayName { get { return Trinkets.CurrentExecution.DisplayName; } }
        public bool EndOfWorkflow { get { return Trinkets.CurrentExecution.EndOfWorkflow; } }

        /// <summary>
        /// When set, a batch replay reports this step instance as failed with FaultMessage and
        /// marks every other replayed step complete; moving back past that instance clears it.
        /// </summary>
        [JsonProperty("SwitchOnlineFault")]
        public WorkflowExecutionSwitchOnlineFault SwitchOnlineFault { get; set; }

        // Add a (trinket) property .
        public void InsertTrinket(string name, TrinketProxy value)
        {
            // The value goes straight into the store, with no step state saved and no listener
            // notified.
            Trinkets[name] = value;
        }

        /// <summary>
        /// Rebuilds a model for each recorded step, node by node, without entering steps again. It
        /// pushes all the models in one batch, then either commits, when the current step is a user
        /// step, or continues forward with no input. It returns the store's StepsCount.
        /// </summary>
        public async Task<int> ReplayAsync(Workflow workflow, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (workflowTaskScheduler == null)
                throw new ArgumentNullException("workflowTaskScheduler");
            if (workflow == null)
                throw new InvalidOperationException("workflow");

            var displayName = string.Empty;
            var pushedSteps = new List<StepModelBase>();
            // Nodes are added as they are visited, so each replayed step sees the trinkets of its
            // own node and of the earlier nodes, but not of later ones.
            var subNodes = new LinkedList<WorkflowExecutionNode>();

            foreach (var node in Trinkets.Nodes)
            {
                subNodes.AddLast(node);
                // The index range is inclusive: StartStepIndex 3 and EndStepIndex 5 give
                // GetRange(3, 3), which is steps 3, 4 and 5.
                var subExecutedSteps = Trinkets.ExecutedSteps.GetRange(node.StartStepIndex, node.EndStepIndex - node.StartStepIndex + 1);
                foreach (var executedStep in subExecutedSteps)
                {
                    var step = workflow.Steps.FirstOrDefault(x => x.Guid == executedStep.StepGuid);
                    // Recorded steps that the given workflow no longer contains are skipped, so
                    // they produce no model and do not change the display name.
                    if (step == null) continue;
                    // This is a view for one step that shares CurrentExecution and TrinketsHistory
                    // with the main store.
                    var trinkets = new WorkflowTrinkets(subNodes, executedStep)
                    {
                        CurrentExecution = Trinkets.CurrentExecution,
                        TrinketsHistory = Trinkets.TrinketsHistory
                    };

                    var stepModel = await CreateStepModel(workflowTaskScheduler, trinkets, step, executedStep);
                    pushedSteps.Add(stepModel);
                    // After the loop this holds the display name of the last replayed step, which
                    // is the one reported to the listener.
                    displayName = executedStep.DisplayName;
                }
            }
            InvokePushStepEvents(listener, workflowTaskScheduler, pushedSteps, displayName);
            // MoveUntilBreakAsync stops on user steps, so a user step here only needs a commit.
            // Any other step, including a StepGuid that matches no step, sends the run forward
            // without input.
            if (workflow.Steps.FirstOrDefault(x => x.Guid == Trinkets.CurrentStep.StepGuid) is UserStep)
            {
                await Trinkets.CommitAsync().ConfigureAwait(false);
            }
            else
            {
                await MoveNextAsync(workflow, listener, workflowTaskScheduler, null);
            }
            await UpdatePublicValues(workflow, workflowTaskScheduler);
            return Trinkets.StepsCount;
        }

        // Move to the next step in the sequence.
        public async Task<int> MoveNextAsync(Workflow workflow, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, IDictionary<string, Trinket> trinkets = null)
        {
            using (var log = new MethodCallLog("WorkflowExecution.MoveNextAsync"))
            {
                if (workflowTaskScheduler == null)
                    throw new ArgumentNullException("workflowTaskScheduler");
                if (workflow == null)
                    throw new InvalidOperationException("workflow");

                // The instance guid captured before input is applied is the target the run is
                // walked back to if the move fails.
                var oldStepGuid = Trinkets.CurrentStep.StepGuid;
                var oldStepInstanceGuid = Trinkets.CurrentStep.StepInstanceGuid;
                var currentStep = workflow.Steps.FirstOrDefault(x => x.Guid == oldStepGuid);
                log.LogDebug("(Start) -> Current step name: " + (currentStep != null ? currentStep.Name : string.Empty));

                // Store the result of any user input in the appropriate trinkets.
                // If the trinket is a binary stream, mock its guid to keep the 
                // current accessor fast.
                foreach (var trinket in trinkets ?? new Dictionary<string, Trinket>())
                {
                    if (trinket.Value is BinaryStreamTrinket)
                    {
                        var mockTaskGuid = Guid.NewGuid();
                        // Guid here is this execution's id, which the scheduler uses as its key
                        // together with the freshly made task guid.
                        await workflowTaskScheduler.SaveTaskResult(Guid, mockTaskGuid, trinket.Value);
                        Trinkets[trinket.Key] = new TrinketFuture(mockTaskGuid);
                    }
                    else
                    {
                        Trinkets[trinket.Key] = (TrinketProxy)trinket.Value;
                    }
                }

                try
                {
                    // Record sets are swapped for future trinkets on both the success path and the
                    // failure path, so the stored state has the same shape either way.
                    var count = await MoveUntilBreakAsync(workflow, listener, workflowTaskScheduler, currentStep);
                    await WorkflowTrinketsOptimizer.ReplaceRecordSetWithFutureTrinket(workflowTaskScheduler, Trinkets);
                    return count;
                }
                catch (Exception e)
                {
                    await WorkflowTrinketsOptimizer.ReplaceRecordSetWithFutureTrinket(workflowTaskScheduler, Trinkets);
                    // The snapshot is taken before any walk back, so it shows the store as it
                    // stood when the failure occurred.
                    await AddExceptionTrinkets(e, workflowTaskScheduler);
                    // When ForwardOnly is set, the failure is rethrown with the store left where
                    // the move stopped; otherwise the run returns to the step instance that was
                    // current before this call.
                    var rollback = Trinkets.CurrentExecution.ForwardOnly;

                    if (rollback)
                        throw e;

                    try
                    {
                        // Errors from the walk back are swallowed so that the caller receives the
                        // original failure of the move.
                        await DoMoveToPreviousAsync(workflow, listener, workflowTaskScheduler, oldStepInstanceGuid);
                    }
                    catch { } // NOOP

                    throw e;
                }
            }
        }

        /// <summary>
        /// Applies the input, saves the state of the current step, then walks back to the given
        /// instance. First throws InvalidOperationException when the current StepGuid matches no
        /// step, for example before any step has been entered.
        /// </summary>
        public async Task<int> MoveToPreviousAsync(Workflow workflow, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid stepInstanceGuid, IDictionary<string, Trinket> trinkets)
        {
            if (workflowTaskScheduler == null)
                throw new ArgumentNullException("workflowTaskScheduler");
            if (workflow == null)
                throw new InvalidOperationException("workflow");

            foreach (var trinket in trinkets ?? new Dictionary<string, Trinket>())
            {
                Trinkets[trinket.Key] = (TrinketProxy)trinket.Value;
            }
            await workflow.Steps.First(x => x.Guid == Trinkets.CurrentStep.StepGuid)
                .SaveStateAsync(Trinkets, workflowTaskScheduler);
            return await DoMoveToPreviousAsync(workflow, listener, workflowTaskScheduler, stepInstanceGuid).ConfigureAwait(false);
        }

        /// <summary>
        /// A string property becomes a StringTrinket and a table becomes a RecordSetTrinket of
        /// string cells; any other value type throws, naming that type.
        /// </summary>
        Trinket ExtractCustomProperties(Dictionary<string,CustomProperty> customProperties) => new RecordTrinket(
            customProperties.ToDictionary(
                x => x.Key,
                x =>
                {
                    var value = x.Value.Value as CustomProperty.StringValue;
                    if (value != null)
                        return new StringTrinket(value.Value) as Trinket;
                    var t = x.Value.Value as CustomProperty.TableValue;
                    if (t != null)
                    {
                        // Column names come from the first row alone; an empty table gives a
                        // record set with no columns and no rows.
                        var names = !t.Value.Any() ? Enumerable.Empty<string>() : t.Value.First().Keys;
                        var values = t.Value
                            .Select(d => d.ToDictionary(
                                p => p.Key,
                                p => new StringTrinket(p.Value) as Trinket))
                            .ToList();
                        var provider = new RecordSetTrinket.SerializableRecordSetTrinketProvider(values, names);
                        return new RecordSetTrinket(new RecordSetContract(names), provider);
                    }
                    throw new Exception($"Unknown custom property type: {x.Value.Value.GetType().Name}");
                }));

        /// <summary>
        /// Resolves each public variable's source against the store and converts it to a string; a
        /// definition that fails to resolve or convert is stored as "", so one bad source does not
        /// stop the rest.
        /// </summary>
        async Task UpdatePublicValues(Workflow workflow, IWorkflowTaskScheduler taskScheduler)
        {
            if (workflow.PublicVariableDefinitions != null)
            {
                foreach (var variableDefinition in workflow.PublicVariableDefinitions)
                {
                    var value = "";
                    try
                    {
                        var trinket = await variableDefinition.Source.ResolveAsync(Trinkets, taskScheduler);
                        value = TrinketConvert.Convert<StringTrinket>(trinket).ToString();
                    }
                    catch { /* NOOP */ }
                    Trinkets.PublicValues[variableDefinition.Name] = value;
                }
            }
        }

        /// <summary>
        /// Moves forward step by step and stops after a user step, after an end step, or when there
        /// is no next step. Only the first move of each call passes newNode as true. It returns the
        /// number of steps entered.
        /// </summary>
        async Task<int> MoveUntilBreakAsync(Workflow workflow, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Step currentStep)
        {
            var count = 0;
            using (var log = new MethodCallLog("WorkflowExecution.MoveUntilBreakAsync"))
            {
                try
                {
                    do
                    {
                        currentStep = await MoveStepAsync(workflow, listener, workflowTaskScheduler, currentStep, count == 0);
                        // Null means the previous step had no next step, or the workflow has no
                        // steps; that move is not counted.
                        if (currentStep == null)
                            return count;
                        count++;

                        // At the end every pending trinket is awaited first, and any failure
                        // becomes a DependencyFailedException; EndOfWorkflow is set only once all
                        // of them have settled.
                        if (currentStep.IsEof)
                        {
                            try
                            {
                                foreach (var trinket in Trinkets.Values)
                                {
                                    await trinket.When(workflowTaskScheduler).ConfigureAwait(false);
                                }
                            }
                            catch (Exception e)
                            {
                                throw new DependencyFailedException(e);
                            }
                            Trinkets.CurrentExecution.EndOfWorkflow = true;
                            await UpdatePublicValues(workflow, workflowTaskScheduler);
                            return count;
                        }
                    } while (!(currentStep is UserStep));

                    await UpdatePublicValues(workflow, workflowTaskScheduler);
                    return count;
                }
                catch (Exception ex)
                {
                    // An exception already wrapped by MoveStepAsync has a
                    // WorkflowExecutionException as its inner exception and passes through
                    // unchanged, so it is wrapped only once.
                    throw FormatExecutionException(ex, currentStep);
                }
            }
        }
        /// <summary>
        /// Makes one transition. The old step saves its state and its ExitAsync picks the next
        /// step; with no old step, the workflow's first step is used. The store then records the
        /// move, the new step is entered and its model is built. If entering fails, the move is
        /// undone before rethrowing; if it succeeds, the model is pushed to the listener.
        /// </summary>
        async Task<Step> MoveStepAsync(Workflow workflow, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Step currentStep, bool newNode)
        {
            using (var log = new MethodCallLog("WorkflowExecution.MoveStepAsync"))
            {
                try
                {
                    var oldDisplayName = DisplayName;
                    var oldStep = currentStep;
                    if (oldStep != null)
                    {
                        // Step code runs on the thread pool through Task.Run rather than on the
                        // caller's synchronization context.
                        await Task.Run(() => oldStep.SaveStateAsync(Trinkets, workflowTaskScheduler));
                        currentStep = await Task.Run(() => oldStep.ExitAsync(Trinkets, workflowTaskScheduler));
                        if (oldStep is UserStep)
                            await WorkflowTrinketsOptimizer.ReplaceRecordSetWithFutureTrinket(workflowTaskScheduler, Trinkets);
                        log.LogDebug("(oldStep.ExitAsync) -> Current step name: " + (currentStep != null ? currentStep.Name : string.Empty));
                    }
                    else
                    {
                        currentStep = workflow.Steps.FirstOrDefault();
                        log.LogDebug("(workflow.Steps.FirstOrDefault) -> Current step name: " + (currentStep != null ? currentStep.Name : string.Empty));
                    }
                    if (currentStep == null)
                        return null;

                    var stepInstanceGuid = Guid.NewGuid();
                    // The edge is the new step's position in the old step's Targets: with targets
                    // A, B and C and ExitAsync returning B, the index is 1. The first step of the
                    // workflow uses 0.
                    var edgeIndex = oldStep != null ? oldStep.Targets.ToList().IndexOf(currentStep) : 0;

                    StepModelBase stepModel = null;
                    Exception exc = null;
                    try
                    {
                        Trinkets.StepMove(edgeIndex, newNode);
                        Trinkets.CurrentExecution.EndOfWorkflow = false;
                        Trinkets.CurrentStep.StepGuid = currentStep.Guid;
                        Trinkets.CurrentStep.StepInstanceGuid = stepInstanceGuid;
                        Trinkets.CurrentStep.IsUserStep = currentStep is UserStep;
                        // DisplayName reads CurrentExecution, so the step records the execution's
                        // display name as it was before EnterAsync.
                        Trinkets.CurrentStep.DisplayName = DisplayName;

                        await Task.Run(() => currentStep.EnterAsync(Trinkets, workflowTaskScheduler));
                        stepModel = await Task.Run(() => CreateStepModel(workflowTaskScheduler, Trinkets, currentStep, Trinkets.CurrentStep));
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    if (exc != null)
                    {
                        // RollBackStepTrinkets followed by StepBack undoes StepMove, leaving the
                        // store on the old step before the error is rethrown.
                        Trinkets.RollBackStepTrinkets();
                        await Trinkets.StepBack(workflowTaskScheduler);


                        throw exc;
                    }

                    // oldDisplayName was read before exit and enter, so OnDisplayName fires only
                    // when this transition changed the name.
                    InvokePushStepEvents(listener, workflowTaskScheduler, stepModel, oldDisplayName);
                    return currentStep;
                }
                catch (Exception ex)
                {
                    throw FormatExecutionException(ex, currentStep);
                }
            }
        }

        /// <summary>
        /// Builds the listener's model from the step's type. Only user steps create controls, with
        /// null treated as none, and a user step with no targets is flagged as the last one.
        /// </summary>
        static async Task<StepModelBase> CreateStepModel(IWorkflowTaskScheduler workflowTaskScheduler,
            WorkflowTrinkets trinkets, Step currentStep, WorkflowExecutedStepInfo executedStepInfo)
        {
            if (currentStep is UserStep)
            {
                var userStep = currentStep as UserStep;
                // Avoid running in parallel
                var controls = (await currentStep.CreateControlsAsync(trinkets, workflowTaskScheduler))
                    ?? Enumerable.Empty<Control>();
                return new UserStepModel
                {
                    Guid = currentStep.Guid,
                    InstanceGuid = executedStepInfo.StepInstanceGuid,
                    Name = currentStep.Name,
                    IsEOF = currentStep.IsEof,
                    IsReversible = currentStep.IsReversible,
                    Controls = controls,
                    IsLastUserStep = !currentStep.Targets.Any(),
                    IsPinned = userStep.IsPinned,
                    VisiblePinnedUserSteps = userStep.VisiblePinnedStepGuids
                };
            }
            if (currentStep is MachineStep)
            {
                return new MachineStepModel
                {
                    Guid = currentStep.Guid,
                    InstanceGuid = executedStepInfo.StepInstanceGuid,
                    Name = currentStep.Name,
                    IsEOF = currentStep.IsEof,
                    IsReversible = currentStep.IsReversible,
                    ClientMessage = executedStepInfo.ClientMessage
                };
            }
            return new UnknownStepModel
            {
                Guid = currentStep.Guid,
                InstanceGuid = executedStepInfo.StepInstanceGuid,
                Name = currentStep.Name,
                IsEOF = currentStep.IsEof,
                IsReversible = currentStep.IsReversible,
            };
        }

        /// <summary>
        /// Pushes one model, reports a display name change, then waits in the background for the
        /// futures of the current step instance. Each future that succeeds calls OnComplete and
        /// each one that fails calls OnError, so a step with no futures gets neither call.
        /// </summary>
        void InvokePushStepEvents(IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, StepModelBase stepModel, string oldDisplayName)
        {
            if (listener == null)
                return;

            listener.OnPushed(new[] { stepModel });
            if (Trinkets.CurrentStep.DisplayName != oldDisplayName)
                listener.OnDisplayName(Trinkets.CurrentStep.DisplayName);
            var currentStepInstanceGuid = Trinkets.CurrentStep.StepInstanceGuid;
            // The LINQ query is deferred, so Trinkets.Values is read only when the background task
            // enumerates it.
            var futureTrinkets = Trinkets.Values.OfType<TrinketFuture>().Where(t => t.StepInstanceGuid == currentStepInstanceGuid);
            // The started task is not awaited, so the listener callbacks arrive after this method
            // has returned.
            GetTaskFactory().StartNew(async () =>
            {
                foreach (var future in futureTrinkets)
                {
                    try
                    {
                        await future.When(workflowTaskScheduler);
                        listener.OnComplete(currentStepInstanceGuid);
                    }
                    catch (Exception e)
                    {
                        listener.OnError(currentStepInstanceGuid, e);
                    }
                }
            });
        }

        /// <summary>
        /// Reports a whole replay at once and always calls OnDisplayName. With a SwitchOnlineFault,
        /// the outcome is reported at once without waiting. Otherwise the futures of every node are
        /// awaited in the background, errors are reported first, and every pushed step without an
        /// error is then completed.
        /// </summary>
        void InvokePushStepEvents(IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, List<StepModelBase> pushedSteps, string displayName)
        {
            if (listener == null)
                return;

            listener.OnPushed(pushedSteps);
            listener.OnDisplayName(displayName);

            if (SwitchOnlineFault != null)
            {
                foreach (var stepModel in pushedSteps.Where(s => s.InstanceGuid != SwitchOnlineFault.StepInstanceGuid))
                {
                    listener.OnComplete(stepModel.InstanceGuid);
                }
                listener.OnError(SwitchOnlineFault.StepInstanceGuid, new Exception(SwitchOnlineFault.FaultMessage));
            }
            else
            {
                var errorSteps = new List<Tuple<Guid, Exception>>();
                var futureTrinkets = Trinkets.Nodes.SelectMany(node => node.Trinkets.Values.OfType<TrinketFuture>()).ToList();
                GetTaskFactory().StartNew(async () =>
                {
                    foreach (var proxy in futureTrinkets)
                    {
                        try
                        {
                            await proxy.When(workflowTaskScheduler);
                        }
                        catch (Exception e)
                        {
                            // Each failure is recorded against the step instance that owns the
                            // future, so one step can appear more than once in the list.
                            errorSteps.Add(new Tuple<Guid, Exception>(proxy.StepInstanceGuid, e));
                        }
                    }
                    foreach (var error in errorSteps)
                    {
                        listener.OnError(error.Item1, error.Item2);
                    }
                    foreach (var s in pushedSteps.Where(s => errorSteps.All(t => t.Item1 != s.InstanceGuid)))
                    {
                        listener.OnComplete(s.InstanceGuid);
                    }
                });
            }
        }

        /// <summary>
        /// When a synchronization context is present, background listener callbacks are scheduled
        /// on it; otherwise the default scheduler is used.
        /// </summary>
        static TaskFactory GetTaskFactory()
        {
            return SynchronizationContext.Current == null
                ? new TaskFactory()
                : new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Steps back one instance at a time until the given instance is current, reporting each
        /// popped instance, then commits and refreshes the public values. It returns the number of
        /// steps popped, which is 0 when the target is already current; the commit still happens in
        /// that case.
        /// </summary>
        async Task<int> DoMoveToPreviousAsync(Workflow workflow, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid stepInstanceGuid)
        {
            // The target must be one of the executed steps; otherwise the loop below would have no
            // instance to stop at.
            if (Trinkets.ExecutedSteps.All(s => s.StepInstanceGuid != stepInstanceGuid))
                throw new ArgumentException("Step instance does not exists.", nameof(stepInstanceGuid));

            var count = 0;
            while (Trinkets.CurrentStep.StepInstanceGuid != stepInstanceGuid)
            {
                var oldDisplayName = Trinkets.CurrentStep.DisplayName;
                var backStepInstanceGuid = Trinkets.CurrentStep.StepInstanceGuid;
                await Trinkets.StepBack(workflowTaskScheduler);
                if (listener != null)
                {
                    listener.OnPopped(backStepInstanceGuid);
                    if (Trinkets.CurrentStep.DisplayName != oldDisplayName)
                        listener.OnDisplayName(Trinkets.CurrentStep.DisplayName);
                }

                // A fault that belongs to a popped step no longer applies, so it is dropped
                // together with that step.
                if (SwitchOnlineFault != null && SwitchOnlineFault.StepInstanceGuid == backStepInstanceGuid)
                    SwitchOnlineFault = null;

                count++;
            }
            await Trinkets.CommitAsync().ConfigureAwait(false);
            await UpdatePublicValues(workflow, workflowTaskScheduler);

            return count;
        }

        /// <summary>
        /// Wraps the failure in a WorkflowExecutionException that carries step details, then throws
        /// an Exception whose message names the workflow and the step and whose inner exception is
        /// that wrapper. When exc already wraps one, exc itself is thrown.
        /// </summary>
        Exception FormatExecutionException(Exception exc, Step currentStep)
        {
            if (exc.InnerException is WorkflowExecutionException)
                throw exc;

            var message = exc.Message;
            var execException = new WorkflowExecutionException(exc.Message, exc);

            if (currentStep is MachineStep)
            {
                var step = currentStep as MachineStep;
                execException.Details.Add("Workflow name", WorkflowName);
                execException.Details.Add("Connector", step.ConnectorInstanceName);
                execException.Details.Add("Step name", step.Name);
                execException.Details.Add("StepType", "MachineStep");
                message = string.Format(
                    "Error in workflow: {0}{1}Error: {2}{1}Connector: {3}{1}Step name: {4}",
                    WorkflowName, Environment.NewLine, execException.Message, step.ConnectorInstanceName, step.Name);
            }
            else if (currentStep is AssertionStep)
            {
                // For assertion steps the details are filled in, but the message stays the
                // original one.
                var step = currentStep as DecisionStep;
                execException.Details.Add("Workflow name", WorkflowName);
                execException.Details.Add("Step name", step.Name);
                execException.Details.Add("StepType", "AssertionStep");
            }
            else if (currentStep is DecisionStep)
            {
                var step = currentStep as DecisionStep;
                execException.Details.Add("Workflow name", WorkflowName);
                execException.Details.Add("Step name", step.Name);
                execException.Details.Add("StepType", "DecisionStep");

                message = string.Format(
                    "Error in workflow: {0}{1}Error: {2}{1} Step name: {3}",
                    WorkflowName, Environment.NewLine, execException.Message, step.Name);
            }

            throw new Exception(message, execException);
        }

        /// <summary>
        /// Only a failure that wraps a WorkflowExecutionException gets the snapshot, which maps
        /// each trinket name to its display dictionary.
        /// </summary>
        async Task AddExceptionTrinkets(Exception exception, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var workflowException = exception.InnerException as WorkflowExecutionException;
            if (workflowException == null)
                return;

            var exceptionTrinkets = new Dictionary<string, IDictionary<string, string>>();
            foreach (var entry in Trinkets)
            {
                exceptionTrinkets[entry.Key] = await ToTrinketDisplay(entry.Value, workflowTaskScheduler);

            }
            workflowException.Trinkets = exceptionTrinkets;
        }

        /// <summary>
        /// A record maps each field to its string; any other value becomes a single key holding its
        /// text with an empty value, so a StringTrinket "42" gives {"42": ""}. A trinket that
        /// cannot be resolved gives an empty dictionary.
        /// </summary>
        async Task<IDictionary<string, string>> ToTrinketDisplay(TrinketProxy trinketProxy, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var result = new Dictionary<string, string>();
            Trinket trinket;
            try
            {
                trinket = await trinketProxy.ResolveAsync(Trinkets, workflowTaskScheduler);
            }
            catch
            {
                return result;
            }

            var record = trinket as RecordTrinket;
            if (record != null)
                result = record.Keys.ToDictionary(x => x, x => record[x].ToString());
            else
                result.Add(trinket.ToString(), "");
            return result;
        }

        /// <summary>
        /// This is the serialized surface of the store; setting it replaces the whole store, and
        /// every read-only view follows the new one.
        /// </summary>
        [XmlElement("Trinkets"), JsonProperty("Trinkets")]
        public WorkflowTrinkets __Trinkets { get { return Trinkets; } set { Trinkets = value; } }
    }
}
