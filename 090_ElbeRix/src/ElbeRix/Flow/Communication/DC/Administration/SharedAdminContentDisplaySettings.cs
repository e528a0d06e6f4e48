/*
 * Holds one display switch: whether the LDAP configuration is shown.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdminContentDisplaySettings
    {
        public bool DisplayLDAPConfig { get; set; }
    }
}
