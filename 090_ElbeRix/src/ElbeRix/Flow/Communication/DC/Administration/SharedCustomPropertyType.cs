namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Defines all the possible types of a custom property.
    /// </summary>
    public enum SharedCustomPropertyType
    {
        /// <summary>
        /// Text type.
        /// </summary>
        Text,
        /// <summary>
        /// Table type.
        /// </summary>
        Table,
        /// <summary>
        /// Drop-down list type (older properties with columns).
        /// </summary>
        DropDownList,
    }
}
