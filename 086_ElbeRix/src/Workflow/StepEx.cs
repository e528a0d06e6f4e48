/*
 * Extension methods for walking and wiring a graph of steps linked both ways through Targets and
 * Sources lists. Leafs and Roots follow Targets or Sources recursively to the steps with no
 * further links. They share one history set across the whole walk, so a cycle ends and a step
 * reached a second time adds nothing. The Connect methods add links on both sides at once, so a
 * step in another's Targets also lists that step in its Sources. Steps collects every step
 * reachable forward from a start step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Steps;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow
{
    [Serializable]
    public static class StepEx
    {
        public static IEnumerable<Step> Leafs(this Step step)
        {
            return Leafs(step, new HashSet<Step>());
        }

        /// <summary>
        /// Returns the step itself when it has no targets. Otherwise it returns the leaves of each
        /// target. The step is added to history as soon as this method is called, and the nested
        /// calls happen as SelectMany is enumerated, so history keeps growing while the result is
        /// read.
        /// </summary>
        public static IEnumerable<Step> Leafs(this Step step, HashSet<Step> history)
        {
            if (history.Contains(step))
            {
                return Enumerable.Empty<Step>();
            }

            history.Add(step);

            if (step.Targets.Any())
            {
                return step.Targets.SelectMany(x => Leafs(x, history));
            }
            else
            {
                return Enumerable.Repeat(step, 1);
            }
        }

        public static IEnumerable<Step> Roots(this Step step)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            return Roots(step, new HashSet<Step>());
        }

        /// <summary>
        /// Mirror of Leafs over Sources: a step with no sources is a root. For A → B → C, calling
        /// Roots on C walks C, B, A and yields A.
        /// </summary>
        public static IEnumerable<Step> Roots(this Step step, HashSet<Step> history)
        {
            if (history.Contains(step))
            {
                return Enumerable.Empty<Step>();
            }

            history.Add(step);

            if (step.Sources.Any())
            {
                return step.Sources.SelectMany(x => Roots(x, history));
            }
            else
            {
                return Enumerable.Repeat(step, 1);
            }
        }

        public static Step ConnectTargets(this Step step, IEnumerable<Step> targets)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            if (targets == null)
            {
                throw new ArgumentNullException("targets");
            }

            // The loop covers only the targets passed in, so a step that is already linked does not
            // get this step added to its Sources again.
            var added = targets.ToList();
            step.Targets.AddRange(added);
            foreach (Step target in added)
            {
                target.Sources.Add(step);
            }

            return step;
        }

        public static Step ConnectSources(this Step step, IEnumerable<Step> sources)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            if (sources == null)
            {
                throw new ArgumentNullException("sources");
            }

            // As in ConnectTargets, only the sources passed in get this step added to their Targets.
            var added = sources.ToList();
            step.Sources.AddRange(added);
            foreach (Step source in added)
            {
                source.Targets.Add(step);
            }

            return step;
        }

        public static Step ConnectTarget(this Step step, Step target)
        {
            // Used by the collection overload of ConnectTarget; it adds one link on both sides and
            // returns the step so calls can be chained.
            ConnectTargets(step, Enumerable.Repeat(target, 1));
            return step;
        }

        public static Step ConnectSource(this Step step, Step source)
        {
            ConnectSources(step, Enumerable.Repeat(source, 1));
            return step;
        }

        public static IEnumerable<Step> ConnectTargets(this IEnumerable<Step> steps, IEnumerable<Step> targets)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }
            // An empty steps sequence throws ArgumentException rather than doing nothing. steps is
            // enumerated again by the loop below, so a lazy sequence is evaluated twice.
            if (!steps.Any())
            {
                throw new ArgumentException("steps");
            }
            if (targets == null)
            {
                throw new ArgumentNullException("targets");
            }

            foreach (var step in steps)
            {
                // Each step gets every target, so 2 steps and 3 targets make 6 links, each added
                // on both sides.
                step.ConnectTargets(targets);
            }

            return steps;
        }

        public static IEnumerable<Step> ConnectSources(this IEnumerable<Step> steps, IEnumerable<Step> sources)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }
            if (!steps.Any())
            {
                throw new ArgumentException("steps");
            }
            if (sources == null)
            {
                throw new ArgumentNullException("sources");
            }

            foreach (var step in steps)
            {
                step.ConnectSources(sources);
            }

            return steps;
        }

        public static IEnumerable<Step> ConnectTarget(this IEnumerable<Step> steps, Step target)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }
            if (!steps.Any())
            {
                throw new ArgumentException("steps");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            foreach (var step in steps)
            {
                step.ConnectTarget(target);
            }

            return steps;
        }

        public static IEnumerable<Step> ConnectSource(this IEnumerable<Step> steps, Step source)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }
            if (!steps.Any())
            {
                throw new ArgumentException("steps");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            foreach (var step in steps)
            {
                step.ConnectSource(source);
            }

            return steps;
        }

        public static IEnumerable<Step> Steps(this Step step)
        {
            var set = new HashSet<Step>();

            var stack = new Stack<Step>();
            stack.Push(step);

            while (stack.Any())
            {
                step = stack.Pop();
                if (set.Add(step))
                {
                    foreach (var target in step.Targets)
                    {
                        stack.Push(target);
                    }
                }
            }

            // Returns the set itself, which includes the start step; its order is the HashSet's,
            // not the order of the walk.
            return set;
        }
    }
}
