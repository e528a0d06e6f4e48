/*
 * Holds contact data for a license customer, with a separate email address for receiving the
 * license key.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedLicenseCustomer
    {
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string LicenseKeyReceiverEmail { get; set; }
    }
}
