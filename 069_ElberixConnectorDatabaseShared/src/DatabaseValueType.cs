namespace Elberix.Connector.Database.Shared
{
    /// <summary>The kind of number a database value's field type holds (Other for anything else).</summary>
    public enum DatabaseValueType
    {
        Other,
        Integer,
        Double
    }
}
