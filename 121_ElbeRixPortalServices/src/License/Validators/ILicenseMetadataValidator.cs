namespace ElbeRix.Portal.Services.License.Validators
{
    /// <summary>
    /// Interface for validating properties of various license metadata
    /// </summary>
    /// <typeparam name="T">License metadata type</typeparam>
    public interface ILicenseMetadataValidator<in T>
    {
        /// <summary>
        /// Validates specified property of given license metadata type
        /// </summary>
        /// <param name="validateBase">License metadata that is base for validation</param>
        /// <param name="toValidate">License metadata to be validate</param>
        bool Validate(T validateBase, T toValidate);
    }
}
