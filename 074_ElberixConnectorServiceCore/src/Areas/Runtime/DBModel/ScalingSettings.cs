/*
 * Converts scaling settings between the form model in the Model namespace and the stored entity
 * defined here, and gives that entity its default values. FromDto and ToDto copy the same seven
 * fields by name. The entity's Id is not carried in either direction, so an entity built by
 * FromDto keeps the default Guid and ToDto drops it.
 */
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using System;
using System.Linq;

namespace Elberix.Connector.Service.Core.Areas.Runtime.DBModel
{
    using Events;

    internal static class ModelConvert
    {
        public static ServiceScalingSettings FromDto(this Model.ServiceScalingSettings dto)
        {
            return new ServiceScalingSettings()
            {
                AllowedIdleIntervals = dto.AllowedIdleIntervals,
                IntervalToCheckForUsage = dto.IntervalToCheckForUsage,
                ThresholdForTooHighUsage = dto.ThresholdForTooHighUsage,
                MaxWorkers = dto.MaxWorkers,
                MinWorkers = dto.MinWorkers,
                MinutesToKeepStoppedWorkers = dto.MinutesToKeepStoppedWorkers,
                ServiceName = dto.ServiceName,
            };
        }

        public static Model.ServiceScalingSettings ToDto(this ServiceScalingSettings dbModel)
        {
            return new Model.ServiceScalingSettings()
            {
                AllowedIdleIntervals = dbModel.AllowedIdleIntervals,
                IntervalToCheckForUsage = dbModel.IntervalToCheckForUsage,
                MinutesToKeepStoppedWorkers = dbModel.MinutesToKeepStoppedWorkers,
                MaxWorkers = dbModel.MaxWorkers,
                MinWorkers = dbModel.MinWorkers,
                ServiceName = dbModel.ServiceName,
                ThresholdForTooHighUsage = dbModel.ThresholdForTooHighUsage
            };
        }
    }
    public class ServiceScalingSettings
    {
        /// <summary>
        /// Each read builds a fresh instance, so a caller may change the result without affecting
        /// later defaults, and ServiceName stays null. With these values usage is checked every
        /// minute, and 0.8 means 80%.
        /// </summary>
        public static ServiceScalingSettings Default => new ServiceScalingSettings
        {
            MinWorkers = 1,
            MaxWorkers = 10,
            MinutesToKeepStoppedWorkers = 10,
            AllowedIdleIntervals = 3,
            IntervalToCheckForUsage = TimeSpan.FromMinutes(1),
            ThresholdForTooHighUsage = 0.8f
        };
        /// <summary>
        /// Key of the stored row; only the entity has this field.
        /// </summary>
        public Guid Id { get; set; }
        public string ServiceName { get; set; }
        public int MinWorkers { get; set; }
        public int MaxWorkers { get; set; }
        public TimeSpan IntervalToCheckForUsage { get; set; }
        public int AllowedIdleIntervals { get; set; }

        /// <summary>
        /// Usage ranges from 0-1 -> 0% to 100%
        /// </summary>
        public float ThresholdForTooHighUsage { get; set; }
        public int MinutesToKeepStoppedWorkers { get; set; }
    }
}
