/*
 * Holds the usage entries recorded under one Key for a given Year and Month. It also holds two
 * violation reasons: one found when the file was updated and one found when it was read. Version
 * is 3, and older forms are mapped by the archive extension.
 */
using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    ///<summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// 2 - Converting FlowServerUsageRights
    /// 3 - Updated converters 
    ///</summary>
    public class LicenseUsageFile<TUsageRights> : BcObject where TUsageRights : UsageRights, new()
    {
        /// <summary>
        /// The initializer runs before the constructor body, so a new file starts with an empty
        /// list rather than null.
        /// </summary>
        public List<LicenseUsage<TUsageRights>> LicenseUsages { get; set; } = new List<LicenseUsage<TUsageRights>>();

        public LicenseUsageFile()
        {
            Version = 3;
        }

        public Guid Key { get; set; }

        public int Year { get; set; }

        public int Month { get; set; }

        public LicenseViolationReason ReadErrorDetectedInFileUpdate { get; set; }

        public LicenseViolationReason ReadError { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            return Archive._SerializationExtension.LicenseUsageFileSerializationExtension.MapFromPreviousVersion<TUsageRights>(this, jObject);
        }
    }
}
