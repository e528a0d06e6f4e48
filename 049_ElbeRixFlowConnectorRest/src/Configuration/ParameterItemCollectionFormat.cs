namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// Collection format used when item is an array.
    /// Note that it doesn't have a multi format as collection format only refers to the outer format.
    /// </summary>
    public enum ParameterItemCollectionFormat
    {
        Undefined = 0,
        Csv = 1,
        Ssv = 2,
        Tsv = 3,
        Pipes  = 4
    }
}
