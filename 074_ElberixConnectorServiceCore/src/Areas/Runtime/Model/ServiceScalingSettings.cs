/*
 * Form and transfer model for a service's scaling settings, with the same defaults as the stored
 * entity. When data-annotation validation runs, the Range attributes keep MinWorkers and
 * MaxWorkers each between 1 and 10,101 inclusive.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Model;

public class ServiceScalingSettings
{
    public static ServiceScalingSettings Default => new ServiceScalingSettings
    {
        MinWorkers = 1,
        MaxWorkers = 10,
        MinutesToKeepStoppedWorkers = 10,
        AllowedIdleIntervals = 3,
        IntervalToCheckForUsage = TimeSpan.FromMinutes(1),
        ThresholdForTooHighUsage = 0.8f
    };

    public string ServiceName { get; set; }

    [Range(1, 10_101)]
    public int MinWorkers { get; set; }

    [Range(1, 10_101)]
    public int MaxWorkers { get; set; }
    public TimeSpan IntervalToCheckForUsage { get; set; }
    public int AllowedIdleIntervals { get; set; }

    /// <summary>
    /// Usage ranges from 0-1 -> 0% to 100%
    /// </summary>
    public float ThresholdForTooHighUsage { get; set; }

    public int MinutesToKeepStoppedWorkers { get; set; }
}
