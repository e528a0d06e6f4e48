/*
 * Keeps a workflow's trinkets as a dictionary layered over a linked list of execution nodes: reads
 * search the nodes from last to first, and writes go to the last node. Steps are tracked
 * separately in ExecutedSteps. StepMove appends a step and may open a new node, while StepBack
 * drops the last step and, once the last node spans no steps, cancels its trinkets and removes it.
 * Removal stores a TrinketNull marker, so a key hides older values without deleting them. Indexer
 * writes are also recorded in TrinketsHistory against the current step, and the Json* properties
 * expose the state for serialization.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Execution;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Serialization;

namespace ElbeRix.Workflow
{
    [Serializable]
    [JsonConverter(typeof(JsonWorkflowTrinketConverter))]
    public class WorkflowTrinkets : IDictionary<string, Trinkets.TrinketProxy>, IReadOnlyDictionary<string, Trinkets.TrinketProxy>
    {
        /// <summary>
        /// Run by CommitAsync when set; while it stays null, committing does nothing.
        /// </summary>
        public Func<Task> CommitFunc = null;

        /// <summary>
        /// Marker stored by Remove to hide a key. TryGetValue treats it as absent, so it is never
        /// resolved or flattened, and both overrides throw if that is tried.
        /// </summary>
        [Serializable]
        class TrinketNull : Trinkets.TrinketProxy
        {
            public override Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, Trinkets.TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
            {
                throw new InvalidOperationException();
            }

            public override Trinkets.TrinketProxy Flatten(IReadOnlyDictionary<string, Trinkets.TrinketProxy> trinkets)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The last node is where every write lands. This relies on Nodes never being empty, which
        /// each constructor that builds its own list ensures by seeding one node.
        /// </summary>
        WorkflowExecutionNode CurrentNode
        {
            get
            {
                return Nodes.Last();
            }
        }

        /// <summary>
        /// Copy of the node's trinkets taken at the start of StepMove, used by RollBackStepTrinkets
        /// and cleared by it.
        /// </summary>
        IDictionary<string, Trinkets.TrinketProxy> TempTrinkets { get; set; }

        public WorkflowTrinketsHistory TrinketsHistory { get; set; }

        public List<WorkflowExecutedStepInfo> ExecutedSteps { get; private set; }

        public LinkedList<WorkflowExecutionNode> Nodes { get; private set; }

        public Dictionary<string, string> PublicValues { get; private set; }

        public WorkflowExecutionInfo CurrentExecution { get; set; }

        /// <summary>
        /// ExecutedSteps.Last() throws on an empty list; constructors seed one step, and StepBack
        /// never removes the first.
        /// </summary>
        public WorkflowExecutedStepInfo CurrentStep
        {
            get { return ExecutedSteps.Last(); }
        }

        public string Path
        {
            get
            {
                return CurrentStep.Path;
            }
        }

        public int StepsCount
        {
            get
            {
                return ExecutedSteps.Count;
            }
        }

        public WorkflowTrinkets()
        {
            TrinketsHistory = new WorkflowTrinketsHistory();

            CurrentExecution = new WorkflowExecutionInfo();
            ExecutedSteps = new List<WorkflowExecutedStepInfo>() { new WorkflowExecutedStepInfo() };
            Nodes = new LinkedList<WorkflowExecutionNode>();
            Nodes.AddLast(new WorkflowExecutionNode(null, 0));
            PublicValues = new Dictionary<string, string>();
        }

        public WorkflowTrinkets(IDictionary<string, Trinkets.TrinketProxy> trinkets)
        {
            TrinketsHistory = new WorkflowTrinketsHistory();

            CurrentExecution = new WorkflowExecutionInfo();
            ExecutedSteps = new List<WorkflowExecutedStepInfo>() { new WorkflowExecutedStepInfo() };
            Nodes = new LinkedList<WorkflowExecutionNode>();
            Nodes.AddLast(new WorkflowExecutionNode(trinkets, 0));
            PublicValues = new Dictionary<string, string>();
        }

        /// <summary>
        /// Takes the caller's list as is, not a copy, so changes made through either reference are
        /// shared; it must hold at least one node.
        /// </summary>
        public WorkflowTrinkets(LinkedList<WorkflowExecutionNode> nodes, WorkflowExecutedStepInfo executedStepInfo)
        {
            TrinketsHistory = new WorkflowTrinketsHistory();

            CurrentExecution = new WorkflowExecutionInfo();
            ExecutedSteps = new List<WorkflowExecutedStepInfo>() { executedStepInfo };
            Nodes = nodes;
            PublicValues = new Dictionary<string, string>();
        }

        /// <summary>
        /// A null sequence gives an empty first node; each Trinket is wrapped in a TrinketValue.
        /// Duplicate keys make ToDictionary throw.
        /// </summary>
        public WorkflowTrinkets(IEnumerable<KeyValuePair<string, Trinket>> trinkets)
            : this(trinkets == null ? new Dictionary<string, Trinkets.TrinketProxy>() : trinkets.ToDictionary(x => x.Key, x => (Trinkets.TrinketProxy)new Trinkets.TrinketValue(x.Value)))
        {
        }

        public void StepMove(int index, bool newNode)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Snapshot taken before any new node is added, so it copies the node that was current
            // before the move.
            TempTrinkets = new Dictionary<string, Trinkets.TrinketProxy>(CurrentNode.Trinkets);

            // The new path is the current path with the index appended as text, for example "01"
            // and index 2 give "012".
            ExecutedSteps.Add(new WorkflowExecutedStepInfo() { Path = CurrentStep.Path + index });

            var newStepIndex = ExecutedSteps.Count - 1;

            if (newNode)
            {
                Nodes.AddLast(new WorkflowExecutionNode(null, newStepIndex));
            }

            // Runs after the optional AddLast, so it either extends the existing node or closes
            // the new one on itself. Example: steps 0 and 1 exist, StepMove(0, true) adds step 2,
            // and the new node gets start 2 and end 2.
            CurrentNode.EndStepIndex = newStepIndex;
        }

        public async Task StepBack(IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Steps after the first are popped one at a time, and the current node's end index
            // shrinks with them.
            int lastStepIndex = ExecutedSteps.Count - 1;

            // anti loop
            if (ExecutedSteps.Count > 1)
            {
                ExecutedSteps.RemoveAt(lastStepIndex);
                CurrentNode.EndStepIndex = lastStepIndex - 1;
            }

            // Example: a node with start 2 and end 2 loses step 2, so its end becomes 1, which is
            // below the start, and the node is removed.
            if (this.CurrentNode.EndStepIndex < this.CurrentNode.StartStepIndex)
            {
                await RemoveNode(workflowTaskScheduler);
            }
        }

        public void RollBackStepTrinkets()
        {
            // The restored dictionary is a fresh copy, so the snapshot is never shared with the
            // node; after the call, a second rollback does nothing.
            if (TempTrinkets != null)
            {
                CurrentNode.Trinkets = new Dictionary<string, Trinkets.TrinketProxy>(TempTrinkets);
            }
            TempTrinkets = null;
        }

        async Task RemoveNode(IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Future trinkets still referenced by another node or by history are skipped so shared
            // tasks keep running; every other trinket in the node is cancelled.
            foreach (var trinket in CurrentNode.Trinkets.Where(trinket => !IsFutureTrinketUsed(trinket.Value)))
            {
                await trinket.Value.CancelAsync(workflowTaskScheduler);
            }
            // The single remaining node is kept so that CurrentNode always has a node to return.
            if (Nodes.Count > 1) Nodes.Remove(CurrentNode);
        }

        bool IsFutureTrinketUsed(Trinkets.TrinketProxy trinketProxy)
        {
            var futureTrinket = trinketProxy as Trinkets.TrinketFuture;
            if (futureTrinket == null) return false;

            // Futures are matched by WorkflowTaskGuid, not by reference, so two proxies for the
            // same task count as one use.
            bool usedInNode = Nodes.Any(n => n != CurrentNode && n.Trinkets.Values.OfType<Trinkets.TrinketFuture>().Any(t => t.WorkflowTaskGuid == futureTrinket.WorkflowTaskGuid));
            return usedInNode || TrinketsHistory.UsedInHistory(futureTrinket);
        }

        public async Task CommitAsync()
        {
            if (CommitFunc != null)
            {
                await CommitFunc();
            }
        }

        /// <summary>
        /// Counts distinct keys across all nodes, leaving out keys marked as removed.
        /// </summary>
        public int Count
        {
            // Each key in Keys is checked with TryGetValue, so counting scans the nodes once per
            // key.
            get { return Keys.Count(); }
        }

        ICollection<string> IDictionary<string, Trinkets.TrinketProxy>.Keys
        {
            get
            {
                return Keys.ToList();
            }
        }

        ICollection<Trinkets.TrinketProxy> IDictionary<string, Trinkets.TrinketProxy>.Values
        {
            get
            {
                return Values.ToList();
            }
        }


        public IEnumerable<string> Keys
        {
            // ContainsKey drops keys whose newest entry is a TrinketNull marker.
            get { return Nodes.SelectMany(n=> n.Trinkets.Keys).Distinct().Where(ContainsKey); }
        }

        public IEnumerable<Trinkets.TrinketProxy> Values
        {
            // Each value comes from the newest node holding the key, through the indexer.
            get { return Keys.Select(k => this[k]); }
        }

        public IEnumerator<KeyValuePair<string, Trinkets.TrinketProxy>> GetEnumerator()
        {
            // Builds a snapshot dictionary, so changing the trinkets while enumerating does not
            // disturb the loop.
            return Keys.ToDictionary(k => k, k => this[k]).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Trinkets.TrinketProxy this[string key]
        {
            get
            {
                if(key == null)
                {
                    throw new ArgumentNullException("key");
                }

                Trinkets.TrinketProxy trinket;
                if (!TryGetValue(key, out trinket))
                    throw new TrinketNotFoundException(string.Format("Could not find trinket: {0}", key));

                return trinket;
            }
            set
            {
                // Writes only to the current node, so the same key in earlier nodes is shadowed,
                // not changed.
                CurrentNode.Trinkets[key] = value;
                // The proxy is tagged with the step that set it and logged in history; Add does
                // neither.
                value.StepInstanceGuid = CurrentStep.StepInstanceGuid;
                TrinketsHistory.AddToHistory(CurrentStep, key, value);
            }
        }

        public bool ContainsKey(string key)
        {
            // A key is contained when it can be read, so a key marked as removed is not; null
            // gives false.
            return key != null && TryGetValue(key, out _);
        }

        public bool Contains(KeyValuePair<string, Trinkets.TrinketProxy> item)
        {
            return ContainsKey(item.Key);
        }

        public void Add(string key, Trinkets.TrinketProxy trinket)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // ContainsKey looks at every node, so Add fails for any visible key; a key marked as
            // removed is not visible. Use the indexer to replace a value.
            if (ContainsKey(key))
            {
                throw new ArgumentException("A trinket with the same key already exists in the current trinket space.");
            }

            CurrentNode.Trinkets[key] = trinket;
        }

        public void Add(KeyValuePair<string, Trinkets.TrinketProxy> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(string key)
        {
            if (key == null) throw new ArgumentNullException("key");

            // Only the current node is checked, so a key held only by an earlier node returns
            // false and stays readable.
            if (!CurrentNode.Trinkets.ContainsKey(key)) return false;

            // The key gets a TrinketNull marker instead of being deleted, so it still hides the
            // same key in earlier nodes, and reading the key finds nothing.
            CurrentNode.Trinkets[key] = new TrinketNull();
            return true;
        }

        public bool Remove(KeyValuePair<string, Trinkets.TrinketProxy> item)
        {
            // Dictionary's pair lookup compares both key and value, so the exact pair must be
            // stored in the current node.
            if (!CurrentNode.Trinkets.Contains(item)) return false;

            CurrentNode.Trinkets[item.Key] = new TrinketNull();
            return true;
        }
        /// <summary>
        /// Solo storico a prescindere dal branch corrente. Use when you need to access what exactly was resolved by a given step (for UI).
        /// </summary>
        public bool TryGetHistoryValue(string key, out Trinkets.TrinketProxy trinket)
        {
            if (key == null) throw new ArgumentNullException("key");

            // Reads the value recorded for the current step in history, ignoring node shadowing
            // and removal markers; a null result means not found.
            trinket = TrinketsHistory.GetFromHistory(CurrentStep, key);

            return trinket != null;
        }

        /// <summary>
        /// Dall'ultimo al primo.
        /// Un trinket è disponibile se aggiunto a quello step oppure se aggiunto a uno step antecedente appartenente allo stesso branch.
        /// </summary>
        public bool TryGetValue(string key, out Trinkets.TrinketProxy trinket)
        {
            if (key == null) throw new ArgumentNullException("key");

            // Example: with nodes A{x: v} and B{x: marker}, B is found and the lookup fails; with
            // A{x: v} and B{}, A is found and v is returned.
            var node = Nodes.LastOrDefault(n => n.Trinkets.ContainsKey(key));
            if (node != null && !(node.Trinkets[key] is TrinketNull))
            {
                trinket = node.Trinkets[key];
                return true;
            }

            trinket = null;
            return false;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Clear()
        {
            // The keys are copied first because Remove changes the nodes that Keys reads; each key
            // goes through Remove, which marks it only when the current node holds it.
            foreach (var key in Keys.ToList())
            {
                Remove(key);
            }
        }

        public void CopyTo(KeyValuePair<string, Trinkets.TrinketProxy>[] array, int arrayIndex)
        {
            if(array == null)
                throw new ArgumentNullException("array");

            if(arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex");

            if (array.Rank > 1)
                throw new ArgumentException("Array is multi-dimensional.", "array");

            // Pairs are written in Keys order from arrayIndex on, so the array needs room for
            // Count items past that index.
            foreach(var kv in this)
                array[arrayIndex++] = kv;
        }

        /// <summary>
        /// JSON mappings for the state, whose setters replace the live objects.
        /// </summary>
        [JsonProperty("TrinketsHistory")]
        public WorkflowTrinketsHistory JsonTrinketsHistory
        {
            get { return TrinketsHistory; }
            set { TrinketsHistory = value; }
        }

        [JsonProperty("PublicValues")]
        public Dictionary<string, string> JsonPublicValues
        {
            get { return PublicValues; }
            set { PublicValues = value; }
        }

        [JsonProperty("ExecutedSteps")]
        public List<WorkflowExecutedStepInfo> JsonExecutedSteps
        {
            get { return ExecutedSteps; }
            set { ExecutedSteps = value; }
        }

        [JsonProperty("Nodes")]
        public List<WorkflowExecutionNode> JsonNodes
        {
            // Serialized as a list copy in node order, from first to last.
            get { return Nodes.ToList(); }
            set
            {
                // A null value leaves the current nodes unchanged. An empty list leaves Nodes
                // empty, and CurrentNode would then throw on Last().
                if (value == null) return;

                Nodes = new LinkedList<WorkflowExecutionNode>();

                value.ForEach(n =>
                    {
                        Nodes.AddLast(n);
                    });
            }
        }

        [JsonProperty("CurrentExecution")]
        public WorkflowExecutionInfo JsonCurrentExecution
        {
            get { return CurrentExecution; }
            set { CurrentExecution = value; }
        }
    }

}
