/*
 * Holds version 1 of an archived certificate contents record, with a machine name, an expiration
 * date and generic usage rights, and reads it back from a BcJObject. GetArchiveVersion accepts the
 * object only when BcEqual passes for version 1 and the same type name the constructor sets.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;
using System.Runtime.Serialization;

namespace Elberix.Flow.Home.Communication.DC.Archive.CertificateContentsArchive
{
    public class CertificateContentsVer1<T> : BcObject where T: new()
    {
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
            if (jObject.BcEqual(1, "ElbeRix.License.CertificateContents`1"))
            {
                return BcSerializer.DeserializeArchive<CertificateContentsVer1<T>>(jObject);
            }

            // Anything else is rejected; a version 3 record, for example, gives "Object <type> in
            // version 3".
            throw new SerializationException(string.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }
    }
}
