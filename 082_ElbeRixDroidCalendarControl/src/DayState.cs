namespace ElbeRix.Droid.CalendarControl
{
    /// <summary>
    /// How a day cell is drawn: plain, marked as having contents, or selected.
    /// </summary>
    public enum DayState
    {
        None,
        Highlighted,
        Selected
    }
}
