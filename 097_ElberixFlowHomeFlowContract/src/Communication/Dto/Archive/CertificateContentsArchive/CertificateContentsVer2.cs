/*
 * Version-2 stored form of the certificate record, adding license type, id, domain, motherboard id
 * and a slack period to the version-1 fields. GetArchiveVersion reads version-2 objects directly
 * and sends every other version through CertificateContentsVer1<T>, upgrading the result to this
 * shape.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.CertificateContentsArchive
{
    public class CertificateContentsVer2<T> : BcObject where T : new()
    {
        public CertificateContentsVer2()
        {
            Version = 2;
            TypeFullName = "ElbeRix.License.CertificateContents`1";
            AssemblyName = "ElbeRix.License";
        }

        public LicenseTypeEnum LicenseType { get; set; }
        public int Id { get; set; }
        public string MachineName { get; set; }
        public string DomainName { get; set; }
        public string MotherBoardId { get; set; }
        public DateTime ExpirationDate { get; set; }
        public int SlackPeriodDays { get; set; }
        /// <summary>
        /// Starts as a new T, which the new() constraint allows; the upgrade path below overwrites
        /// it with the version-1 value.
        /// </summary>
        public T UsageRights { get; set; } = new T();

        public static CertificateContentsVer2<T> GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 2)
            {
                return BcSerializer.DeserializeArchive<CertificateContentsVer2<T>>(jObject);
            }

            // For example, a version-1 record keeps its machine name, date and rights and gains 14
            // slack days. LicenseType stays CustomerProduction (0), Id stays 0, and DomainName and
            // MotherBoardId stay null. Other versions throw from the version-1 reader.
            var restVer1 = CertificateContentsVer1<T>.GetArchiveVersion(jObject);
            return new CertificateContentsVer2<T>
            {
                MachineName = restVer1.MachineName,
                ExpirationDate = restVer1.ExpirationDate,
                UsageRights = restVer1.UsageRights,
                SlackPeriodDays = 14
            };
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }

    public enum LicenseTypeEnum
    {
        /// <summary>
        /// The members use explicit values, so a zero read from storage or left as the default
        /// means CustomerProduction.
        /// </summary>
        CustomerProduction = 0,
        Demo = 1,
        CustomerTest = 2
    }
}
