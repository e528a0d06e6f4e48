namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// Internal to the assembly, one edit mode per header group, matching the four groups of
    /// IHttpHeaders.
    /// </summary>
    enum ParameterEditMode
    {
        RequestHeader = 0,
        EntityHeader = 1,
        GeneralHeader = 2,
        ResponseHeader = 3
    }
}
