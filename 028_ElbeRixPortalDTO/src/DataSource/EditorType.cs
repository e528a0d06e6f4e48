namespace ElbeRix.Portal.DTO.DataSource
{
    /// <summary>
    /// Implicit ordinals from zero; adding a member in the middle shifts later values.
    /// </summary>
    public enum EditorType
    {
        Text,
        Numeric,
        Decimal,
        Checkbox,
        Date,
        Time,
        DateTime,
        TablePropertyLov,
        Lov,
        LinkDisplay
    }
}
