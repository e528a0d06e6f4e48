namespace ElbeRix.Flow.Communication.DC.Portal
{
    /// <summary>
    /// Portal variable type.
    /// </summary>
    public enum SharedPortalVariableType
    {
        /// <summary>
        /// Members get implicit values from order; add new variable types only at the end.
        /// </summary>
        Simple, Record, Table, Tuple
    }
}
