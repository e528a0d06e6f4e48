/*
 * Extension methods that wire workflow steps together for building workflows in code. Most methods
 * first check that both steps belong to the same Workflow and throw otherwise. They then add or
 * replace the source step's connection and copy the source's lane onto a successor that has none.
 * ConnectSpawn skips the lane copy. Single-path methods return the successor so a chain can
 * continue along the path. Branching methods on split and decision steps return the source step,
 * so further branches can be chained on it.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using System;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>
    /// Provides methods to easily build up Workflows from code with a fluent syntax.
    /// </summary>
    public static class FluidWorkflowBuilder
    {
        /// <summary>
        /// The lane is set unconditionally. Calling this before Connect keeps a chosen lane,
        /// because Connect only fills in a missing one.
        /// </summary>
        public static T InLane<T>(this T me, Lane lane) where T : WorkflowStep
        {
            me.Lane = lane;
            return me;
        }

        public static TNext Connect<TNext>(this SingleConnectionStep me, TNext successor, bool isIncluded = false) where TNext : WorkflowStep
        {
            // Passing isIncluded skips the workflow check and allows a link into another workflow.
            // The connection is replaced, not added, so a second call overwrites the first.
            if (me.Workflow != successor.Workflow && !isIncluded)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            me.Connection = new Connection(successor);
            // For example, if A sits in lane L and B has no lane, A.Connect(B) puts B in L. If B
            // was already placed with InLane, it stays in its own lane.
            if (successor.Lane == null)
            {
                successor.Lane = me.Lane;
            }
            return successor;
        }

        public static TNext Connect<TNext>(
            this UserStep me,
            TNext successor,
            LocalizedTemplateString text,
            TemplateString condition = null,
            bool isDefault = false,
            bool isAlwaysEnabled = false)
            where TNext : WorkflowStep
        {
            if (me.Workflow != successor.Workflow)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            // Connections are appended, so the order of calls becomes the order of the user step's
            // connections.
            me.Connections.Add(new UserStepConnection(text, condition, successor, isDefault, isAlwaysEnabled));
            if (successor.Lane == null)
            {
                successor.Lane = me.Lane;
            }
            return successor;
        }

        public static TNext Connect<TNext>(
            this UserStep me,
            TNext successor)
            where TNext : WorkflowStep
        {
            if (me.Workflow != successor.Workflow)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            // This overload adds a connection without text, condition or flags.
            me.Connections.Add(new UserStepConnection(null, successor));
            if (successor.Lane == null)
            {
                successor.Lane = me.Lane;
            }
            return successor;
        }

        public static SplitStep ConnectSpawn(this SplitStep me, WorkflowStep successor)
        {
            if (me.Workflow != successor.Workflow)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            // Spawn connections are appended and the split step is returned for further spawns.
            // The successor's lane is left unchanged.
            me.SpawnConnections.Add(Connection.To(successor));
            return me;
        }

        public static SplitStep ConnectContinuation<TNext>(this SplitStep me, TNext successor) where TNext : WorkflowStep
        {
            if (me.Workflow != successor.Workflow)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            // A later call replaces the continuation.
            me.ContinuationConnectionOrNull = Connection.To(successor);
            if (successor.Lane == null)
            {
                successor.Lane = me.Lane;
            }
            return me;
        }

        /// <summary>
        /// This returns the decision step, not the successor. The then callback receives the
        /// successor after its lane is set, so a branch can be built inline, for example
        /// me.ConnectWithRules(r1, a, x =&gt; x.Connect(b)).ConnectWithRules(r2, c).
        /// </summary>
        public static DecisionStep ConnectWithRules<TNext>(this DecisionStep me, Rule.RuleSet ruleSet, TNext successor, Action<TNext> then) where TNext : WorkflowStep
        {
            if (me.Workflow != successor.Workflow)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            me.Connections.Add(new DecisionStepConnection(ruleSet, successor));
            if (successor.Lane == null)
            {
                successor.Lane = me.Lane;
            }
            then?.Invoke(successor);
            return me;
        }

        public static DecisionStep ConnectWithRules<TNext>(this DecisionStep me, Rule.RuleSet ruleSet, TNext successor) where TNext : WorkflowStep
        {
            return ConnectWithRules(me, ruleSet, successor, null);
        }

        /// <summary>
        /// Any earlier fallback is replaced. Because the method returns void, the fallback has to
        /// be the last call in a chain.
        /// </summary>
        public static void ConnectFallback<TNext>(this DecisionStep me, TNext successor, Action<TNext> then) where TNext : WorkflowStep
        {
            if (me.Workflow != successor.Workflow)
            {
                throw new ProgrammerSanityException("Cannot connect steps across two workflows.");
            }

            me.FallbackConnectionOrNull = new Connection(successor);
            if (successor.Lane == null)
            {
                successor.Lane = me.Lane;
            }
            then?.Invoke(successor);
        }

        public static void ConnectFallback<TNext>(this DecisionStep me, TNext successor) where TNext : WorkflowStep
        {
            ConnectFallback(me, successor, null);
        }
    }
}
