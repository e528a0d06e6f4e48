namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    /// <summary>
    /// Values come from declaration order; append new object types to keep stored numbers valid.
    /// </summary>
    public enum ServerObjectType
    {
        User,
        Machine,
        Fragment
    }

    /// <summary>
    /// The order matches a version's lifecycle, from created through to published.
    /// </summary>
    public enum ServerObjectVersionState
    {
        Created,
        Acquired,
        Committed,
        Published,
        // States the Flow server data source reads (046 FlowServerObjectArchiver); appended so
        // the values above stay.
        CheckedIn,
        Released,
        // The admin client (085) looks for a version still being edited under this name.
        WorkInProgress
    }

    /// <summary>
    /// Severity rises with the value, from no errors to errors.
    /// </summary>
    public enum ServerObjectVersionError
    {
        NoErrors,
        Warnings,
        Errors
    }
}
