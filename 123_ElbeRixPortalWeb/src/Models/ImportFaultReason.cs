namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Enum of the reason why import is not allowed.
    /// </summary>
    public enum ImportFaultReason
    {
        /// <summary>
        /// The underlying values follow declaration order, starting at zero.
        /// </summary>
        IncorrectVersion,
        IncorrectType,
        NotEnoughSpace,
        MapConnectors,
        MapWorkflows,
        MapAll
    }
}
