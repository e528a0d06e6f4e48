/*
 * Version 1 payload that pairs a usage-rights object with machine identity fields, a per-period
 * task count and the date the state was measured.
 */
using Elberix.Connector.SpeciesInformation;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

#pragma warning disable IDE1006 // Naming Styles

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class CertificateUsageState<TUsageRights> : BcObject where TUsageRights : UsageRights, new()
    {
        /// <summary>
        /// Reuses the rights type as the state container and builds it through new(), so it starts
        /// non-null.
        /// </summary>
        public TUsageRights UsageState { get; set; } = new TUsageRights();

        public CertificateUsageState() => Version = 1;

        public string MachineName { get; set; }

        public string DomainName { get; set; }

        public string MotherBoardId { get; set; }

        public string AzureId { get; set; }

        public string ServerAddress { get; set; }

        public int NumberOfTasksPerPeriod { get; set; }

        public DateTime StateMeasureDate { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
