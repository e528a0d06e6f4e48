/*
 * Thrown by CalendarWeek when a day ordinal falls outside the zero-based range 0 to 6.
 */
using System;

namespace ElbeRix.Droid.CalendarControl.Logic;

[Serializable]
public class InvalidDayOrdinalException : Exception
{
    public InvalidDayOrdinalException()
        : base("Day ordinals are zero-based and must be between 0 and 6.")
    {
    }
}
