/*
 * Holds version 2 of the certificate contents record and reads any stored version into this shape.
 * GetArchiveVersion deserializes version 2 directly. For every other version it asks
 * CertificateContentsVer1 to read the record, then copies the shared fields into a new version 2
 * object.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.Flow.Home.Communication.DC.Archive.CertificateContentsArchive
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
        /// <summary>
        /// The new T() initializer makes UsageRights start as a constructed object rather than
        /// null. The upgrade path overwrites it with the version 1 value.
        /// </summary>
        public T UsageRights { get; set; } = new T();
        public int SlackPeriodDays { get; set; }

        public static CertificateContentsVer2<T> GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 2)
            {
                return BcSerializer.DeserializeArchive<CertificateContentsVer2<T>>(jObject);
            }
            // A version that version 1 also rejects throws SerializationException from inside that
            // call.
            var v1 = CertificateContentsVer1<T>.GetArchiveVersion(jObject);
            // Fields that version 1 lacks keep their defaults: LicenseType is CustomerProduction
            // (the first member, value 0), Id is 0, and DomainName and MotherBoardId are null.
            // SlackPeriodDays is set to 14.
            return new CertificateContentsVer2<T>()
            {
                MachineName = v1.MachineName,
                ExpirationDate = v1.ExpirationDate,
                UsageRights = v1.UsageRights,
                SlackPeriodDays = 14,
            };
        }
    }

    public enum LicenseTypeEnum
    {
        CustomerProduction,
        Demo,
        CustomerTest
    }
}
