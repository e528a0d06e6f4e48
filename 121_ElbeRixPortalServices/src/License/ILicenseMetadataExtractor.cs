namespace ElbeRix.Portal.Services.License
{
    /// <summary>
    /// Interface for extracting xml from a license.
    /// </summary>
    public interface ILicenseMetadataExtractor
    {
        /// <summary>
        /// Reads the license found at licensePath into a LicenseDto.
        /// </summary>
        DTO.License.LicenseDto GetLicense(string licensePath);
    }
}
