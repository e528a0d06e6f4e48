namespace ElbeRix.Flow.Common.Step.Controls
{
    /// <summary>
    /// What the client does once the value of an external application input has been read.
    /// </summary>
    public enum ExternalAppAfterReadAction
    {
        None
    }
}
