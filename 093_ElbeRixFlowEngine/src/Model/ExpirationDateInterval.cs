/*
 * Two display-labelled enums: whether an expiration falls at the end of each day or after a time
 * since download, and the unit for recurrence.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model
{
    public enum ExpirationDateInterval
    {
        [FriendlyName("At the end of each day")]
        EndOfDay,
        [FriendlyName("Time from downloading")]
        TimePast
    }
    
    public enum ExpirationRecurrenceInterval
    {
        [FriendlyName("hours")]
        Hours,
        [FriendlyName("days")]
        Days,
        [FriendlyName("weeks")]
        Weeks,
    }
}
