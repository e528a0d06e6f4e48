/*
 * Version-1 stored form of a generic certificate record, holding a machine name, an expiration
 * date and usage rights of type T. GetArchiveVersion rebuilds it from a stored BcJObject, and
 * CertificateContentsVer2<T> falls back to it for any object that is not version 2.
 */
using System;
using System.Runtime.Serialization;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.CertificateContentsArchive
{
    public class CertificateContentsVer1<T> : BcObject where T : new()
    {
        /// <summary>
        /// Stamps version 1 and the stored type and assembly names that records of this form carry.
        /// </summary>
        public CertificateContentsVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.License.CertificateContents`1";
            AssemblyName = "ElbeRix.License";
        }
        public string MachineName { get; set; }
        public DateTime ExpirationDate { get; set; }
        public T UsageRights { get; set; }

        public static CertificateContentsVer1<T> GetArchiveVersion(BcJObject jObject)
        {
            // BcEqual receives both the version and the type name, so one check covers both.
            if (jObject.BcEqual(1, "ElbeRix.License.CertificateContents`1"))
            {
                return BcSerializer.DeserializeArchive<CertificateContentsVer1<T>>(jObject);
            }

            // Anything that fails that check ends here, and the caller gets a
            // SerializationException naming the stored type and version instead of a half-filled
            // object.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
