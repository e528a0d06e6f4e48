namespace ElbeRix.Flow.Common.Step.Controls.Columns
{
    /// <summary>
    /// How a text column's values are shown and entered. The values match the factory's
    /// ColumnListFactoryBase.TextColumnValueType, which is cast to this type.
    /// </summary>
    public enum TextColumnValueType
    {
        Text = 0x0,
        Number = 0x1,
        Currency = 0x2,
        DateTime = 0x3
    }
}
