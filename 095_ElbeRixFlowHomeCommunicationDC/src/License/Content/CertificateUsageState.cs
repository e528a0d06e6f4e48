using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
    /// <summary>
    /// Usage counters measured for the same machine identity as the certificate contents.
    /// </summary>
    public class CertificateUsageState<TUsageRights> : BcObject where TUsageRights : UsageRights, new()
    {
        public TUsageRights UsageState { get; set; } = new TUsageRights();

        /// <summary>
        /// Constructor for the certificates contents.
        /// </summary>
        public CertificateUsageState()
        {
            Version = 1;
        }

        /// <inheritdoc cref="CertificateContents{TUsageRights}.MachineName"/>
        public string MachineName { get; set; }

        /// <inheritdoc cref="CertificateContents{TUsageRights}.DomainName"/>
        public string DomainName { get; set; }

        /// <inheritdoc cref="CertificateContents{TUsageRights}.MotherBoardId"/>
        public string MotherBoardId { get; set; }
        
        /// <inheritdoc cref="CertificateContents{TUsageRights}.AzureId"/>
        public string AzureId { get; set; }
        
        /// <inheritdoc cref="CertificateContents{TUsageRights}.ServerAddress"/>
        public string ServerAddress { get; set; }

        /// <summary>
        /// The number of tasks performed in this period.
        /// </summary>
        public int NumberOfTasksPerPeriod { get; set; }

        /// <summary>
        /// When taking the measurement.
        /// </summary>
        public DateTime StateMeasureDate { get; set; }
    }
}
