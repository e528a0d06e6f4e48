/*
 * Holds the contents of a license certificate at Version 3 and converts it to and from the version
 * 2 archive shape. GetFromPreviousVersion reads an old JSON object through CertificateContentsVer2
 * and builds a current instance. On the way it turns the license type enum into a display string
 * and fills fields that version 2 lacked. ToPreviousVersion does the reverse for version 2 only,
 * turning the string back into the enum.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.Flow.Home.Common.Predefined;
using Elberix.Flow.Home.Communication.DC.Archive;
using Elberix.Flow.Home.Communication.DC.Archive.CertificateContentsArchive;
using System;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
    public sealed class CertificateContents<TUsageRights> : BcObject, IDcSerializable where TUsageRights : UsageRights, new()
    {
        /// <summary>
        /// Starts as a new TUsageRights, so a freshly constructed instance never has null usage
        /// rights; the new() constraint is what allows this.
        /// </summary>
        public TUsageRights UsageRights { get; set; } = new TUsageRights();


        /// <summary>
        /// Constructor for the certificates contents.
        /// </summary>
        public CertificateContents()
        {
            Version = 3;
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            var archiveVersion = CertificateContentsVer2<TUsageRights>.GetArchiveVersion(jObject);
            // Demo maps to "Demo", CustomerProduction to "Customer production", and any other enum
            // value falls through to "Customer test"; ToPreviousVersion uses the same three
            // strings in reverse.
            var licenseType = archiveVersion.LicenseType == LicenseTypeEnum.Demo ? "Demo" :
                archiveVersion.LicenseType == LicenseTypeEnum.CustomerProduction ? "Customer production" :
                "Customer test";

            // Key is built by plain concatenation: domain "corp" and machine "srv1" give
            // "corpsrv1" followed by the predefined short guid text. SlackPeriodDays is fixed at
            // 14 whatever the archive held. InstallationKey, CpuId, AzureId and ServerAddress keep
            // their defaults.
            return new CertificateContents<TUsageRights>
            {
                LicenseType = licenseType,
                Id = archiveVersion.Id,
                Key = archiveVersion.DomainName + archiveVersion.MachineName + BackwardCompatiblePredefined.InstallationLicenseKeyShortGuid,
                MachineName = archiveVersion.MachineName,
                DomainName = archiveVersion.DomainName,
                MotherBoardId = archiveVersion.MotherBoardId,
                ExpirationDate = archiveVersion.ExpirationDate,
                SlackPeriodDays = 14,
                UsageRights = archiveVersion.UsageRights,
                IsFromVersion2 = true
            };
        }

        /// <summary>
        /// convert to an older version (if possible) otherwise throw Exception
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public object ToPreviousVersion(int version)
        {
            // Only version 2 is handled; any other value reaches the NotSupportedException below.
            if (2 == version) 
            {
                // Any string other than the two exact matches, including null or a different
                // casing, becomes CustomerTest.
                var licenseType = LicenseType == "Demo" ? LicenseTypeEnum.Demo :
                    LicenseType == "Customer production" ? LicenseTypeEnum.CustomerProduction : LicenseTypeEnum.CustomerTest;
                // Key, InstallationKey, CpuId, AzureId, ServerAddress and IsFromVersion2 have no
                // place in the version 2 shape and are dropped.
                var prevContent = new CertificateContentsVer2<TUsageRights>()
                    { 
                        LicenseType = licenseType, 
                        Id = Id, 
                        DomainName = DomainName,
                        MachineName = MachineName,
                        MotherBoardId = MotherBoardId,
                        ExpirationDate = ExpirationDate,
                        SlackPeriodDays = SlackPeriodDays,
                        UsageRights = UsageRights
                    };
                return prevContent;
            }

            throw new NotSupportedException($"CertificateContents - unable to find version {version}");
        }

        /// <inheritdoc cref="LicenseCertificate.LicenseType"/>
        public string LicenseType { get; set; }

        /// <inheritdoc cref="LicenseCertificate.Id"/>
        public int Id { get; set; }

        /// <summary>
        /// Not carried by version 2; on upgrade it is derived from the domain name, the machine
        /// name and a predefined value.
        /// </summary>
        public string Key { get; set; }

        /// <inheritdoc cref="LicenseCertificate.Id"/>
        public Guid InstallationKey { get; set; }

        /// <inheritdoc cref="LicenseCertificate.MachineName"/>
        public string MachineName { get; set; }

        /// <inheritdoc cref="LicenseCertificate.DomainName"/>
        public string DomainName { get; set; }

        /// <inheritdoc cref="LicenseCertificate.MotherBoardId"/>
        public string MotherBoardId { get; set; }

        /// <inheritdoc cref="LicenseCertificate.CpuId"/>
        public string CpuId { get; set; }

        /// <inheritdoc cref="LicenseCertificate.AzureId"/>
        public string AzureId { get; set; }

        /// <inheritdoc cref="LicenseCertificate.ServerAddress"/>
        public string ServerAddress { get; set; }

        /// <inheritdoc cref="LicenseCertificate.ExpirationDate"/>
        public DateTime ExpirationDate { get; set; }

        /// <inheritdoc cref="LicenseCertificate.SlackPeriodDays"/>
        public int SlackPeriodDays { get; set; }

        /// <inheritdoc cref="LicenseCertificate.IsFromVersion2"/>
        public bool IsFromVersion2 { get; set; } //When upgrading (or downgrading..) version 1 (or 2 for that matter), some attribs need to be initialized now and then.
    }
}
