/*
 * Versioned license certificate payload, generic over the usage-rights type it embeds. Each new
 * instance starts at Version 3 with a fresh rights object. Both directions of version conversion
 * are delegated to CertificateContentsSerializationExtension, which receives this instance.
 */
using Elberix.Connector.SpeciesInformation;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

#pragma warning disable IDE1006 // Naming Styles

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public sealed class CertificateContents<TUsageRights> : BcObject, IDcSerializable where TUsageRights : UsageRights, new()
    {
        /// <summary>
        /// The new() constraint on TUsageRights exists for this initializer, so the property starts
        /// non-null on a freshly built instance.
        /// </summary>
        public TUsageRights UsageRights { get; set; } = new TUsageRights();

        public CertificateContents() => Version = 3;

        public string LicenseType { get; set; }

        public int Id { get; set; }

        public string Key { get; set; }

        public Guid InstallationKey { get; set; }

        public string MachineName { get; set; }

        public string DomainName { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public string AzureId { get; set; }

        public string ServerAddress { get; set; }

        public DateTime ExpirationDate { get; set; }

        public int SlackPeriodDays { get; set; }

        public bool IsFromVersion2 { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) =>
            CertificateContentsSerializationExtension.MapFromPreviousVersion<TUsageRights>(this, jObject);

        /// <summary>
        /// Produces the older-version form through the same extension; the return type is object,
        /// so callers get no compile-time shape.
        /// </summary>
        public object ToPreviousVersion(int version) => CertificateContentsSerializationExtension.MapToPreviousVersion(this, version);
    }
}
