/*
 * Base for the reasons a walk stops with Failure, pairing user-facing text with optional technical
 * detail.
 */
namespace ElbeRix.Flow.Engine.Runtime
{

    public abstract class WorkflowFailure
    {
        public abstract string DisplayText
        {
            get;
        }

        public string TechnicalInfo { get; set; }

        /// <summary>
        /// A null TechnicalInfo still prints empty parentheses on the second line.
        /// </summary>
        public override string ToString()
        {
            return DisplayText + System.Environment.NewLine + "(" + TechnicalInfo + ")";
        }
    }

    public class WorkflowAssertionFailure : WorkflowFailure
    {
        /// <summary>
        /// The message is shown unchanged as the display text.
        /// </summary>
        public WorkflowAssertionFailure(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }

        public override string DisplayText
        {
            get
            {
                return this.Message;
            }
        }
    }
}
