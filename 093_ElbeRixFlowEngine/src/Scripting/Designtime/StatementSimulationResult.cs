/*
 * Records the outcome of simulating a statement list: nothing notable, a return with its value, or
 * an error. Type and ReturnValue are settable so that ProgramSimulation can update a result while
 * it walks a list.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	using System;
	using ElbeRix.Flow.Engine.Model.Variables;
	using ElbeRix.Flow.Engine.Scripting.Compilation;
	using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
	using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
	using StatementNode = ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program.StatementNode;
	
	public class StatementSimulationResult
    {
        /// <summary>
        /// Error marks a list whose return could not be evaluated or whose loop set failed.
        /// </summary>
        public enum ResultType
        {
            None,
            Return,
            Error
        }
    
        public bool IsReturn
        {
            get { return this.Type == ResultType.Return; }
        }

        public bool IsError 
        {
            get { return this.Type == ResultType.Error; }
        }

        public bool IsNone
        {
            get { return this.Type == ResultType.None; }
        }

        public ResultType Type { get; set; }
        
        /// <summary>
        /// Set only for Return results; the None and Error factories leave it null.
        /// </summary>
        public IValue ReturnValue { get; set; }

        public static StatementSimulationResult Return(IValue returnValue)
        {
            return new StatementSimulationResult
                       {
                           ReturnValue = returnValue,
                           Type = ResultType.Return
                       };
        }

        public static StatementSimulationResult None()
        {
            return new StatementSimulationResult
                       {
                           Type = ResultType.None
                       };
        }

        public static StatementSimulationResult Error()
        {
            return new StatementSimulationResult()
            {
                Type = ResultType.Error
            };

        }

        public override string ToString()
        {
            return this.Type.ToString();
        }
    }
}
