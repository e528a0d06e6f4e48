/*
 * Scheduler time grid settings. A new instance has one slot and an interval of 60, and the first
 * weekday, work hours and hour bounds stay at their defaults.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Common;

namespace Elberix.Flow.Client.Portal2.Plugins.Scheduler;

public class Timescale
{
    public int WeekFirstDay { get; set; }
    public string StartWorkHours { get; set; }
    public string EndWorkHours { get; set; }
    public DateTime StartHour { get; set; }

    public DateTime EndHour { get; set; }

    public int SlotCount { get; set; } = 1;

    public int Interval { get; set; } = 60;
}
