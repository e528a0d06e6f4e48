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
        LinkDisplay,
        // the search editors the SQL builders tell apart; notdefined lets them infer one from the column's type
        notdefined,
        stringeditor,
        datetimestampeditor,
        dropdown,
        valueinstance,
        Oh,
        TimeSpan,
        DateTimeOffset,
        checkbox = Checkbox,
        datetimepicker = DateTime,
        timepicker = Time,
        // the kinds a column's .NET type gives, and the numeric kinds the query security check names
        String = stringeditor,
        Boolean = Checkbox,
        Number = Numeric,
        NumericInteger = Numeric,
        NumericDecimal = Decimal
    }
}
