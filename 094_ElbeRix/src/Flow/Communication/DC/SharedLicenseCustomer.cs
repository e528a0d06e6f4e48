/*
 * Holds the name, company and email of a license customer, plus a separate license key receiver
 * email.
 */
using ElbeRix.Coding;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedLicenseCustomer {
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string LicenseKeyReceiverEmail { get; set; }
    }
}
