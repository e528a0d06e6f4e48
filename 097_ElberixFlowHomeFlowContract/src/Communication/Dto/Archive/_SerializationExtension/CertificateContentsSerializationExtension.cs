/*
 * Converts certificate contents between two shapes. The version 2 archived shape keeps the license
 * type as LicenseTypeEnum, and the current shape keeps it as a display string.
 * MapFromPreviousVersion reads jObject through CertificateContentsVer2 and fills the current type.
 * MapToPreviousVersion goes the other way and accepts only version 2.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.CertificateContentsArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class CertificateContentsSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion<TUsageRights>(this CertificateContents<TUsageRights> certificateContents, BcJObject jObject) where TUsageRights : UsageRights, new()
        {
            CertificateContentsVer2<TUsageRights> previous =   CertificateContentsVer2<TUsageRights>.GetArchiveVersion(jObject);

            // This default matters when previous.LicenseType is none of the three listed values:
            // the switch then leaves "Customer test". For example, Demo becomes "Demo" and
            // CustomerProduction becomes "Customer production".
            string licenseType = "Customer test";
            switch (previous.LicenseType)
            {
                case LicenseTypeEnum.CustomerProduction:
                    licenseType = "Customer production";
                    break;
                case LicenseTypeEnum.Demo:
                    licenseType = "Demo";
                    break;
                case LicenseTypeEnum.CustomerTest:
                    licenseType = "Customer test";
                    break;
            }

            // Key is rebuilt as DomainName, then MachineName, then a fixed suffix, so two
            // certificates with equal domain and machine names get the same key. SlackPeriodDays
            // is always 14 here, and previous.SlackPeriodDays is ignored. IsFromVersion2 marks the
            // result as converted.
            return new CertificateContents<TUsageRights>()
            {
                LicenseType = licenseType,
                Id = previous.Id,
                Key = previous.DomainName + previous.MachineName + "<LICENSE_KEY_SALT>",
                MachineName = previous.MachineName,
                DomainName = previous.DomainName,
                MotherBoardId = previous.MotherBoardId,
                ExpirationDate = previous.ExpirationDate,
                SlackPeriodDays = 14,
                UsageRights = previous.UsageRights,
                IsFromVersion2 = true
            };
        }

        public static object MapToPreviousVersion<TUsageRights>(this CertificateContents<TUsageRights> certificateContents, int version) where TUsageRights : UsageRights, new()
        {
            switch (version)
            {
                case 2:
                    // The string comparison is exact and case-sensitive. Only "Demo" and "Customer
                    // production" get their own values, and every other string becomes CustomerTest. So
                    // "Demo" survives a round trip, but a string such as "demo" comes back as
                    // "Customer test".
                    LicenseTypeEnum licenseType = certificateContents.LicenseType == "Demo" ? LicenseTypeEnum.Demo : (certificateContents.LicenseType == "Customer production" ? LicenseTypeEnum.CustomerProduction : LicenseTypeEnum.CustomerTest);

                    // Key and IsFromVersion2 are not copied into the version 2 shape, and
                    // SlackPeriodDays is written as the current value.
                    return new CertificateContentsVer2<TUsageRights>()
                    {
                        LicenseType = licenseType,
                        Id = certificateContents.Id,
                        DomainName = certificateContents.DomainName,
                        MachineName = certificateContents.MachineName,
                        MotherBoardId = certificateContents.MotherBoardId,
                        ExpirationDate = certificateContents.ExpirationDate,
                        SlackPeriodDays = certificateContents.SlackPeriodDays,
                        UsageRights = certificateContents.UsageRights
                    };

                // Any version but 2 throws NotSupportedException.
                default:
                    throw new NotSupportedException($"CertificateContents - unable to find version {version}");
            }
        }
    }
}
