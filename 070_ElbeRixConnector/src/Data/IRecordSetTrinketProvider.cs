namespace ElbeRix.Connector.Data
{
    /// <summary>
    /// Supplies the rows of a record set.
    /// </summary>
    public interface IRecordSetTrinketProvider
    {
        IRecordTrinketReader GetReader();

        /// <summary>
        /// The number of rows.
        /// </summary>
        int GetCardinality();
    }
}
