namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    /// <summary>
    /// The possible types of query settings logic.
    /// </summary>
    public enum SharedQuerySearchLogic
    {
        /// <summary>
        /// Combines search conditions; values are implicit, so keep this order when extending.
        /// </summary>
        LogicAnd,
        LogicOr,
    }
}
