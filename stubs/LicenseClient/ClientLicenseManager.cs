// Stand-in for the maker's licence client (ElbeRix.LicenseClient), which is not served. It holds only
// what 121's LicenseMetadataExtractor calls. A licence file's options are given out only after its
// signature is verified against the maker's key; no such key is here, so every licence is refused:
// a missing file raises LicenseFileNotFoundException, any other file LicenseVerificationException.
using System;
using System.IO;
using System.Xml;

namespace ElbeRix.LicenseClient
{
    public class ClientLicenseManager
    {
        private readonly string licenseFilePath;

        public ClientLicenseManager(string publicKey, string licenseFilePath, string licenseSystemUrl)
        {
            this.licenseFilePath = licenseFilePath;
        }

        public XmlElement GetLicenseOptionXML(string systemName, string moduleName)
        {
            if (!File.Exists(licenseFilePath))
            {
                throw new LicenseFileNotFoundException(licenseFilePath);
            }
            throw new LicenseVerificationException($"The licence '{licenseFilePath}' cannot be verified for '{systemName}': no licence key is available");
        }
    }

    public class LicenseFileNotFoundException : FileNotFoundException
    {
        public LicenseFileNotFoundException(string path) : base("Licence file not found", path)
        {
        }
    }

    public class LicenseVerificationException : Exception
    {
        public LicenseVerificationException(string message) : base(message)
        {
        }
    }
}
