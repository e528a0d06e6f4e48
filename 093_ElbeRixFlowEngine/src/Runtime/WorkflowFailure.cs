/*
 * Defines the kinds of failure a workflow run can report. A connector failure wraps an exception
 * at a machine step, a design failure has a description and a step, and an assertion failure has a
 * message. Each kind supplies DisplayText, and the base adds optional technical details in
 * ToString. The extension methods test for and cast to each kind.
 */
using System;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime
{
	public abstract class WorkflowFailure
    {
        public abstract string DisplayText { get; }

        public string TechnicalInfo { get; set; }

        /// <summary>
        /// With DisplayText "Timeout" and no TechnicalInfo, string concatenation treats null as
        /// empty and gives "Timeout", a newline, then "()".
        /// </summary>
        public override string ToString()
        {
            return DisplayText + Environment.NewLine + "(" + TechnicalInfo + ")";
        }
    }


    public class WorkflowConnectorFailure : WorkflowFailure
    {
        /// <summary>
        /// Both arguments are required, since DisplayText reads Exception.Message; the design
        /// failure below accepts a null step.
        /// </summary>
        public WorkflowConnectorFailure(MachineStep step, Exception exception)
        {
            Step = step ?? throw new ArgumentNullException(nameof(step));
            Exception = exception ?? throw new ArgumentNullException(nameof(exception));
        }

        public Exception Exception { get; private set; }

        public MachineStep Step { get; private set; } 

        public override string DisplayText => Exception.Message;
    }


    public class WorkflowDesignFailure : WorkflowFailure
    {
        public WorkflowDesignFailure(string description, WorkflowStep step)
        {
            Step = step;

            Description = description;
        }

        public string Description { get; private set; }

        public WorkflowStep Step { get; private set; }

        public override string DisplayText => Description;
    }


	public class WorkflowAssertionFailure : WorkflowFailure
	{
		public WorkflowAssertionFailure(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }

		public override string DisplayText => Message;
	}


    public static class WorkflowFailureExtension
    {
        public static bool IsDesignFailure(this WorkflowFailure failure) => failure is WorkflowDesignFailure;

        /// <summary>
        /// Each As method is a direct cast, so it throws for a failure of another kind; check with
        /// the matching Is method first.
        /// </summary>
        public static WorkflowDesignFailure AsDesignFailure(this WorkflowFailure failure) => (WorkflowDesignFailure)failure;

         public static bool IsConnectorFailure(this WorkflowFailure failure) => failure is WorkflowConnectorFailure;

        public static WorkflowConnectorFailure AsConnectorFailure(this WorkflowFailure failure) => (WorkflowConnectorFailure)failure;

        public static bool IsAssertionFailure(this WorkflowFailure failure) => failure is WorkflowAssertionFailure;

        public static WorkflowAssertionFailure AsAssertionFailure(this WorkflowFailure failure) => (WorkflowAssertionFailure)failure;
    }
}
