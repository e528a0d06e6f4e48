namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// One row of an inner join: the matching outer and inner records.
    /// </summary>
    public class JointRow<TOuter, TInner>
    {
        public TOuter Outer { get; set; }

        public TInner Inner { get; set; }
    }
}
