namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// Row holder for a grouped count; the stores alias their columns GroupKey__ and Count__ so
    /// they map onto these properties.
    /// </summary>
    public class GroupCount<TKey>
    {
        public TKey GroupKey__ { get; set; }

        public int Count__ { get; set; }
    }
}
