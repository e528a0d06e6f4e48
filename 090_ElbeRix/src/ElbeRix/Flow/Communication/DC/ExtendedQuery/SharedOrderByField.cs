namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
    /// <summary>
    ///     Represents a order by field
    /// </summary>
    public class SharedOrderByField
    {
        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name { get; set; }
        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="SharedOrderByField" /> is asc.
        /// </summary>
        /// <value>
        ///     <c>true</c> if asc; otherwise, <c>false</c>.
        /// </value>
        public bool Asc { get; set; }
    }
}
