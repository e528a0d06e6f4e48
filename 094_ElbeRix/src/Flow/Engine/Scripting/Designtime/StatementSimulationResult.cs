/*
 * Reports how a simulated statement ended: with no result, with a returned value, or with an
 * error. The three static factories build each case, and the Is* properties test Type against the
 * enum.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class StatementSimulationResult
    {
        public bool IsReturn { get { return Type == ResultType.Return; } }
        public bool IsError { get { return Type == ResultType.Error; } }
        public bool IsNone { get { return Type == ResultType.None; } }
        /// <summary>
        /// An instance built with the bare constructor defaults to None, because None is the enum's
        /// zero value.
        /// </summary>
        public ResultType Type { get; set; }
        /// <summary>
        /// Only the Return factory sets this; the None and Error results leave it null.
        /// </summary>
        public IValue ReturnValue { get; set; }

        public static StatementSimulationResult Return(IValue returnValue)
        {
            return new StatementSimulationResult() { ReturnValue = returnValue, Type = ResultType.Return };
        }

        public static StatementSimulationResult None()
        {
            return new StatementSimulationResult() { Type = ResultType.None };
        }

        public static StatementSimulationResult Error()
        {
            return new StatementSimulationResult() { Type = ResultType.Error };
        }

        public override string ToString()
        {
            // Gives the enum member name, e.g. "Return".
            return Type.ToString();
        }

        public enum ResultType
        {
            None,
            Return,
            Error
        }
    }
}
