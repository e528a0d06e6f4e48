/*
 * Describes an event trigger as a target name, a filter expression and one of three source
 * configurations: timer, BTLE or scanner. Each constructor sets one source field and leaves the
 * other two null, and Match calls the handler for whichever field is set. RunFilter evaluates the
 * filter against an incoming trinket bound under the target name. Trigger.Create uses Match to
 * build the matching Trigger<T> and hands it RunFilter as its filter.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public class EventTriggerConfiguration
    {
        private readonly TimerTriggerConfiguration _timer;
        private readonly BtleTriggerConfiguration _btle;
        private readonly ScannerTriggerConfiguration _scanner;

        public EventTriggerConfiguration(string target, FlowScriptExpression filterExpression, TimerTriggerConfiguration timer)
        {
            Target = target;
            Filter = filterExpression;
            _timer = timer;
        }

        public EventTriggerConfiguration(string target, FlowScriptExpression filterExpression, BtleTriggerConfiguration btle)
        {
            Target = target;
            Filter = filterExpression;
            _btle = btle;
        }

        public EventTriggerConfiguration(string target, FlowScriptExpression filterExpression, ScannerTriggerConfiguration scanner)
        {
            Target = target;
            Filter = filterExpression;
            _scanner = scanner;
        }

        public T Match<T>(
            Func<TimerTriggerConfiguration, T> onTimer,
            Func<BtleTriggerConfiguration, T> onBtle,
            Func<ScannerTriggerConfiguration, T> onScanner
        )
        {
            // Checked in the order timer, BTLE, scanner; a constructor sets at most one of these
            // fields.
            if (_timer != null)
            {
                return onTimer(_timer);
            }

            if (_btle != null)
            {
                return onBtle(_btle);
            }

            if (_scanner != null)
            {
                return onScanner(_scanner);
            }

            // Reached only when the constructor was given a null source configuration.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Wraps the input in a SingleValueTrinketSpace under Target, so the filter is evaluated
        /// against that single named value.
        /// </summary>
        public ValueTask<bool> RunFilter(Trinket input) => Filter.EvaluateTruthiness(new SingleValueTrinketSpace(Target, input));

        /// <summary>
        /// Each accessor returns the source that was set, or null for the two that were not.
        /// </summary>
        internal TimerTriggerConfiguration TimerOrNull => _timer;
        internal BtleTriggerConfiguration BtleOrNull => _btle;
        internal ScannerTriggerConfiguration ScannerOrNull => _scanner;
        public FlowScriptExpression Filter { get; }
        public string Target { get; }
    }
}
