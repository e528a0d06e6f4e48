/*
 * Keeps a workflow's trinkets as a stack of execution nodes and exposes them as one dictionary.
 * Reads search the nodes from last to first, so a key in a later node shadows the same key in
 * earlier ones. Writes and removals touch only the last node. StepMove and StepBack append and
 * drop executed steps, opening and discarding nodes as they go, and a discarded node's trinkets
 * are cancelled. Indexer writes are also recorded in TrinketsHistory against the current step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Execution;
using ElbeRix.Workflow.Trinkets;
using Newtonsoft.Json;

namespace ElbeRix.Workflow
{
    [Serializable]
	[JsonConverter(typeof(Execution.JsonWorkflowTrinketConverter))]
    public class WorkflowTrinkets : IDictionary<string, TrinketProxy>, IReadOnlyDictionary<string, TrinketProxy>
    {
		/// <summary>
		/// Optional callback run by CommitAsync; when it is null, committing does nothing.
		/// </summary>
		public Func<Task> CommitFunc;

		/// <summary>
		/// Every write and removal lands in the last node; Last() throws if Nodes is empty, and
		/// RemoveNode always keeps at least one node.
		/// </summary>
		WorkflowExecutionNode CurrentNode => Nodes.Last();

	    /// <summary>
	    /// Snapshot of the current node's trinkets taken by StepMove, restored and cleared by
	    /// RollBackStepTrinkets; null when no snapshot is pending.
	    /// </summary>
	    Dictionary<string, TrinketProxy> TempTrinkets { get; set; }
	    
	    public WorkflowTrinketsHistory TrinketsHistory { get; set; }

		public List<WorkflowExecutedStepInfo> ExecutedSteps { get; private set; }

		public LinkedList<WorkflowExecutionNode> Nodes { get; private set; }

		public Dictionary<string, string> PublicValues { get; private set; }

		public WorkflowExecutionInfo CurrentExecution { get; set; }

		/// <summary>
		/// Each constructor seeds ExecutedSteps with one entry, and StepBack never removes that
		/// first one.
		/// </summary>
		public WorkflowExecutedStepInfo CurrentStep => ExecutedSteps.Last();

	    public string Path => CurrentStep.Path;

		public int StepsCount => ExecutedSteps.Count;

		public WorkflowTrinkets()
        {
			TrinketsHistory = new WorkflowTrinketsHistory();
            CurrentExecution = new WorkflowExecutionInfo();
			// Starting with one step gives CurrentStep and Path a value before any StepMove.
			ExecutedSteps = new List<WorkflowExecutedStepInfo> {new WorkflowExecutedStepInfo()};
			Nodes = new LinkedList<WorkflowExecutionNode>();
			Nodes.AddLast(new WorkflowExecutionNode(null, 0));
			PublicValues = new Dictionary<string, string>();
		}

		public WorkflowTrinkets(IDictionary<string, TrinketProxy> trinkets)
		{
			TrinketsHistory = new WorkflowTrinketsHistory();
			CurrentExecution = new WorkflowExecutionInfo();
			ExecutedSteps = new List<WorkflowExecutedStepInfo> { new WorkflowExecutedStepInfo() };
			Nodes = new LinkedList<WorkflowExecutionNode>();
			// Same starting state as the parameterless constructor, but the root node receives the
			// given dictionary.
			Nodes.AddLast(new WorkflowExecutionNode(trinkets, 0));
			PublicValues = new Dictionary<string, string>();
		}

		public WorkflowTrinkets(LinkedList<WorkflowExecutionNode> nodes, WorkflowExecutedStepInfo executedStepInfo)
		{
			TrinketsHistory = new WorkflowTrinketsHistory();
			CurrentExecution = new WorkflowExecutionInfo();
			ExecutedSteps = new List<WorkflowExecutedStepInfo> {executedStepInfo};
			// The given list is kept as is, not copied, so later steps change the caller's list as
			// well.
			Nodes = nodes;
			PublicValues = new Dictionary<string, string>();
		}

	    /// <summary>
	    /// Each Trinket is wrapped in a TrinketValue; a null sequence yields an empty root, and a
	    /// duplicate key makes ToDictionary throw.
	    /// </summary>
	    public WorkflowTrinkets(IEnumerable<KeyValuePair<string, Trinket>> trinkets) : this(trinkets?
		    .ToDictionary(x => x.Key, x => (TrinketProxy) new TrinketValue(x.Value)) ?? new Dictionary<string, TrinketProxy>()) { }

	    /// <summary>
	    /// Records a move into child number index of the current step. The snapshot is taken before
	    /// any new node is added. The new step's path is the current path with the index appended
	    /// as text: from path "12", StepMove(3, ...) gives "123". With newNode, a node built with
	    /// the new step's index is opened; either way, the node that is now last gets that index as
	    /// its end.
	    /// </summary>
	    public void StepMove(int index, bool newNode)
	    {
		    if (index < 0)
			    throw new ArgumentOutOfRangeException("index");

		    TempTrinkets = new Dictionary<string, TrinketProxy>(CurrentNode.Trinkets);

		    ExecutedSteps.Add(new WorkflowExecutedStepInfo {Path = CurrentStep.Path + index});
		    var endStepIndex = ExecutedSteps.Count - 1;
		    if (newNode)
			    Nodes.AddLast(new WorkflowExecutionNode(null, endStepIndex));

		    CurrentNode.EndStepIndex = endStepIndex;
		}

        /// <summary>
        /// Undoes the last StepMove: with steps [root, a, b], the step at index 2 is removed and
        /// the current node's end becomes 1. Once a node's end falls below its start, RemoveNode
        /// discards it. The first step is never removed, but the end check still runs.
        /// </summary>
        public async Task StepBack(IWorkflowTaskScheduler workflowTaskScheduler)
	    {
		    int step = ExecutedSteps.Count - 1;
		    if (ExecutedSteps.Count > 1)
		    {
			    ExecutedSteps.RemoveAt(step);
			    CurrentNode.EndStepIndex = step - 1;
		    }
		    if (CurrentNode.EndStepIndex < CurrentNode.StartStepIndex)
			    await RemoveNode(workflowTaskScheduler);
	    }

        /// <summary>
        /// Copies the snapshot into whichever node is last at call time and then drops it; a second
        /// call without a new StepMove changes nothing.
        /// </summary>
        public void RollBackStepTrinkets()
        {
            if (TempTrinkets != null)
            CurrentNode.Trinkets = new Dictionary<string, TrinketProxy>(TempTrinkets);
            TempTrinkets = null;
        }

        /// <summary>
        /// Cancels each trinket of the current node except future trinkets still referenced
        /// elsewhere. The node is then removed unless it is the only one left; in that case its
        /// cancelled trinkets stay in place.
        /// </summary>
        async Task RemoveNode(IWorkflowTaskScheduler workflowTaskScheduler)
	    {
		    foreach (var trinket in CurrentNode.Trinkets.Where(trinket => !IsFutureTrinketUsed(trinket.Value)))
			    await trinket.Value.CancelAsync(workflowTaskScheduler);
			if (Nodes.Count > 1) Nodes.Remove(CurrentNode);
	    }

		/// <summary>
		/// Only future trinkets can count as in use: another node holds a future with the same
		/// WorkflowTaskGuid, or the history reports it used. Other kinds give false and so get
		/// cancelled.
		/// </summary>
		bool IsFutureTrinketUsed(TrinketProxy trinketProxy)
		{
			var futureTrinket = trinketProxy as TrinketFuture;
			if (futureTrinket == null)
				return false;

			return
				Nodes.Any(
					n =>
						n != CurrentNode &&
						n.Trinkets.Values.OfType<TrinketFuture>()
							.Any(t => t.WorkflowTaskGuid == futureTrinket.WorkflowTaskGuid)) ||
				TrinketsHistory.UsedInHistory(futureTrinket);
		}

	    public async Task CommitAsync()
	    {
			if (CommitFunc != null)
				await CommitFunc();
		}

		/// <summary>
		/// Counted by enumerating Keys, so each call walks all nodes.
		/// </summary>
		public int Count => Keys.Count();

		ICollection<string> IDictionary<string, TrinketProxy>.Keys => Keys.ToList();

		ICollection<TrinketProxy> IDictionary<string, TrinketProxy>.Values => Values.ToList();

        /// <summary>
        /// Distinct keys across all nodes, filtered through ContainsKey so that keys whose nearest
        /// entry is a removal marker disappear.
        /// </summary>
        public IEnumerable<string> Keys => Nodes.SelectMany(n => n.Trinkets.Keys).Distinct()
            .Where(ContainsKey);

        public IEnumerable<TrinketProxy> Values => Keys.Select(k => this[k]);

        /// <summary>
        /// Enumerates a dictionary built up front, so writes made during enumeration do not affect
        /// it.
        /// </summary>
        public IEnumerator<KeyValuePair<string, TrinketProxy>> GetEnumerator() =>
            Keys.ToDictionary(k => k, k => this[k]).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();


		public TrinketProxy this[string key]
		{
			get
			{
				if (key == null)
					throw new ArgumentNullException("key");

				TrinketProxy result;
				if (!TryGetValue(key, out result))
					throw new TrinketNotFoundException(string.Format("Could not find trinket: {0}", key));
				return result;
			}

            set 
            {
                // Writes go to the last node only, shadowing earlier values. The value is stamped
                // with the current step's guid and recorded in history, which Add does not do.
                CurrentNode.Trinkets[key] = value;
                value.StepInstanceGuid = CurrentStep.StepInstanceGuid;
                TrinketsHistory.AddToHistory(CurrentStep, key, value);
            }
		}

        // A key is contained when it can be read, so a key marked as removed is not; null gives false.
        public bool ContainsKey(string key) => key != null && TryGetValue(key, out _);

	    public bool Contains(KeyValuePair<string, TrinketProxy> item) => ContainsKey(item.Key);

        public void Add(string key, TrinketProxy trinket)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (ContainsKey(key))
				throw new ArgumentException("A trinket with the same key already exists in the current trinket space.");

			// A key hidden by a removal marker counts as absent, so Add replaces the marker here.
			CurrentNode.Trinkets[key] = trinket;
		}

		public void Add(KeyValuePair<string, TrinketProxy> item) => Add(item.Key, item.Value);

	    /// <summary>
	    /// Removal stores a TrinketNull marker rather than deleting, so values under the same key
	    /// in earlier nodes stay hidden. Only keys present in the current node can be removed; for
	    /// others this returns false.
	    /// </summary>
	    public bool Remove(string key)
	    {
            if (key == null)
            throw new ArgumentNullException("key");

			if (!CurrentNode.Trinkets.ContainsKey(key))
				return false;

		    CurrentNode.Trinkets[key] = new TrinketNull();
		    return true;
	    }

	    /// <summary>
	    /// Matches only when the current node holds this key with an equal value, using the
	    /// dictionary's own pair comparison.
	    /// </summary>
	    public bool Remove(KeyValuePair<string, TrinketProxy> item)
	    {
			if (!((ICollection<KeyValuePair<string, TrinketProxy>>)CurrentNode.Trinkets).Contains(item))
				return false;

			CurrentNode.Trinkets[item.Key] = new TrinketNull();
		    return true;
	    }

		public bool TryGetHistoryValue(string key, out TrinketProxy trinket)
	    {
		    if (key == null)
				throw new ArgumentNullException("key");
			// A null result from the history means not found.
			trinket = TrinketsHistory.GetFromHistory(CurrentStep, key);
			return trinket != null;
		}

	    public bool TryGetValue(string key, out TrinketProxy trinket)
	    {
			if (key == null)
				throw new ArgumentNullException("key");

			// The last node that has the key wins; if that entry is the removal marker, the key is
			// absent even when an earlier node has a value.
			var node = Nodes.LastOrDefault(n => n.Trinkets.ContainsKey(key));

			if (node != null && !(node.Trinkets[key] is TrinketNull))
		    {
				trinket = node.Trinkets[key];
				return true;
			}

		    trinket = null;
		    return false;
		}

        public bool IsReadOnly => false;

        public void Clear() 
		{
			// Keys is materialized first because Remove writes into the node dictionaries that the
			// query reads.
			foreach (var key in Keys.ToList())
				Remove(key);
		}

        public void CopyTo(KeyValuePair<string, TrinketProxy>[] array, int arrayIndex)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex");
			if (array.Rank > 1)
				throw new ArgumentException("Array is multi-dimensional.", "array");

            // The array must have room for Count items from arrayIndex; otherwise the write past
            // its end throws IndexOutOfRangeException.
            foreach (KeyValuePair<string,TrinketProxy> item in this)
                array[arrayIndex++] = item;
		}

		#region Null Trinket

		/// <summary>
		/// Removal marker stored by Remove. TryGetValue filters it out, and both overrides throw if
		/// one is ever resolved or flattened.
		/// </summary>
		[Serializable]
		class TrinketNull: TrinketProxy
		{
			public override Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
			{
				throw new InvalidOperationException();
			}

            public override TrinketProxy Flatten(IReadOnlyDictionary<string, TrinketProxy> trinkets)
			{
				throw new InvalidOperationException();
			}
		}

		#endregion
        #region Models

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

        /// <summary>
        /// Serialization sees a list copy of the linked list. The setter rebuilds the linked list
        /// in order, and a null value keeps the existing nodes.
        /// </summary>
        [JsonProperty("Nodes")]
		public List<WorkflowExecutionNode> JsonNodes
        {
            get { return Nodes.ToList(); }
            set 
			{
                if (value == null) return;
				Nodes = new LinkedList<WorkflowExecutionNode>();
				value.ForEach(n => Nodes.AddLast(n));
			}
        }

        [JsonProperty("CurrentExecution")]
        public WorkflowExecutionInfo JsonCurrentExecution
        {
            get { return CurrentExecution; }
            set { CurrentExecution = value; }
        }

        #endregion
    }
}
