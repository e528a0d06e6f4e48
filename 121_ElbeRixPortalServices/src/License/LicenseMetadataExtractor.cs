/*
 * Reads the portal's license options from a license file and turns them into a LicenseDto.
 * GetLicense gives the file's full path to ClientLicenseManager and asks it for the option XML of
 * the "ElbeRix.Portal" system. It then deserializes that XML's outer markup with XmlSerializer.
 */
using System.IO;
using ElbeRix.LicenseClient;
using ElbeRix.Portal.DTO.License;

namespace ElbeRix.Portal.Services.License
{
    public class LicenseMetadataExtractor : ILicenseMetadataExtractor
    {
        private const string SystemName = "ElbeRix.Portal";
        private const string LicenseSystemUrl = "http://www.licensing.example/";

        public LicenseDto GetLicense(string licensePath)
        {
            // FileInfo turns a relative path into an absolute one before the license manager
            // receives it.
            var licenseFileInfo = new FileInfo(licensePath);

            var clientLicenseManager = new ClientLicenseManager(null, licenseFileInfo.FullName, LicenseSystemUrl);

            var options =
                clientLicenseManager.GetLicenseOptionXML(SystemName, string.Empty).OuterXml;

            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(LicenseDto));
            var license = default(LicenseDto);
            using (TextReader reader = new StringReader(options))
            {
                license = (LicenseDto) serializer.Deserialize(reader);
            }
            return license;
        }
    }
}
