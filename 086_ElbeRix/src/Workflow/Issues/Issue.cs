using ElbeRix.Workflow.Steps;
using System;

namespace ElbeRix.Workflow.Issues
{
    /// <summary>
    /// Represents an issue found while validating a workflow instance.
    /// </summary>
    public class Issue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Issue"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="message">The message.</param>
        /// <param name="sender">The sender.</param>
        /// <exception cref="System.ArgumentException">message cannot be null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">sender cannot be null.</exception>
        public Issue(IssueLevel level, string message, Step sender)
        {
            // An empty message is rejected like a null one, so every issue carries non-empty text.
            if (string.IsNullOrEmpty(message)) { throw new ArgumentException("'message' cannot be null or empty", "message"); }
            // Every issue must name the step it came from.
            if (sender == null) { throw new ArgumentNullException("sender"); }

            // Level is not range-checked; any IssueLevel value, including one cast from an
            // undefined integer, is stored as given.
            this.Level = level;
            this.Message = message;
            this.Sender = sender;
        }

        /// <summary>
        /// Describes the level of the issue.
        /// </summary>
        public enum IssueLevel
        {
            /// <summary>
            /// Represents an informational message.
            /// </summary>
            Information,
            /// <summary>
            /// Represent a warning; at this level this issue will not prevent the workflow from being published.
            /// </summary>
            Warning,
            /// <summary>
            /// Represents an error ; at this level, this issue will prevent the workflow from being published.
            /// </summary>
            Error
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message associated with this issue.
        /// </value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the sender step.
        /// </summary>
        /// <value>
        /// The sender step.
        /// </value>
        public Step Sender { get; private set; }

        /// <summary>
        /// Gets the level of this issue.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public IssueLevel Level { get; private set; }

        private void Invariants()
        {
        }
    }
}
