/*
 * Holds one timestamped integer sample as a plain, settable pair.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Queue.UI.Model;

public class ChartDataPoint
{
    public DateTime Time { get; set; }
    public int Value { get; set; }
}
