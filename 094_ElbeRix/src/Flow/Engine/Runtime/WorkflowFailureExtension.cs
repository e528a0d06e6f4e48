namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Provides extension methods for the <see cref="WorkflowFailure"/> class.
    /// </summary>
    public static class WorkflowFailureExtension
    {
        /// <summary>
        /// Determines whether the specified workflow failure is a design-time failure.
        /// </summary>
        /// <param name="failure">The failure to test.</param>
        /// <returns>
        /// true if the specified failure is a design-time failure; otherwise, false.
        /// </returns>
        public static bool IsDesignFailure(this WorkflowFailure failure)
        {
            // Only the runtime type decides this, so a subclass of WorkflowDesignFailure also
            // counts as a design failure.
            return failure is WorkflowDesignFailure;
        }

        /// <summary>
        /// Types the failure as a design-time failure. It is the caller's responsibility to verify the type.
        /// </summary>
        /// <param name="failure">The failure.</param>
        /// <returns>A <see cref="WorkflowDesignFailure"/> object.</returns>
        public static WorkflowDesignFailure AsDesignFailure(this WorkflowFailure failure)
        {
            // A direct cast: a failure of another type throws InvalidCastException, so check
            // IsDesignFailure first. A null failure passes through as null.
            return (WorkflowDesignFailure)failure;
        }

        /// <summary>
        /// Determines whether the specified failure is a connector failure.
        /// </summary>
        /// <param name="failure">The failure to test.</param>
        /// <returns>
        /// true if the specified failure is a connector failure; otherwise, false.
        /// </returns>
        public static bool IsConnectorFailure(this WorkflowFailure failure)
        {
            // True for WorkflowConnectorFailure and any subclass; false for null.
            return failure is WorkflowConnectorFailure;
        }

        /// <summary>
        /// Types the specified failure as a connector failure. It is the caller's responsibility to verify the type
        /// should it be uncertain.
        /// </summary>
        /// <param name="failure">The failure.</param>
        /// <returns>A <see cref="WorkflowConnectorFailure"/> object.</returns>
        public static WorkflowConnectorFailure AsConnectorFailure(this WorkflowFailure failure)
        {
            // A direct cast that throws on any other failure type; pair it with IsConnectorFailure
            // when the type is not known.
            return (WorkflowConnectorFailure)failure;
        }

        /// <summary>
        /// Determines whether the specified failure is an assertion failure.
        /// </summary>
        /// <param name="failure">The failure to test.</param>
        /// <returns>
        /// true if the specified failure is an assertion failure; otherwise, false.
        /// </returns>
        public static bool IsAssertionFailure(this WorkflowFailure failure)
        {
            // True for WorkflowAssertionFailure and any subclass; false for null.
            return failure is WorkflowAssertionFailure;
        }

        /// <summary>
        /// Types the failure as an assertion failure. It is the caller's responsibility to verify the type.
        /// </summary>
        /// <param name="failure">The failure.</param>
        /// <returns>A <see cref="WorkflowAssertionFailure"/> object.</returns>
        public static WorkflowAssertionFailure AsAssertionFailure(this WorkflowFailure failure)
        {
            // A direct cast that throws InvalidCastException when the failure is of another kind.
            return (WorkflowAssertionFailure)failure;
        }
    }
}
