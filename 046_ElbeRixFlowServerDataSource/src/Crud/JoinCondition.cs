namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// Joins rows where the inner table's field equals the outer table's field.
    /// </summary>
    public class JoinCondition
    {
        public JoinCondition(string outerFieldName, string innerFieldName)
        {
            OuterFieldName = outerFieldName;
            InnerFieldName = innerFieldName;
        }

        public string OuterFieldName { get; }

        public string InnerFieldName { get; }
    }
}
