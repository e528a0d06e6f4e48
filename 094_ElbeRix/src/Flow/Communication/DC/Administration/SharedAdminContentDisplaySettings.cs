namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Class describe administration content.
    /// </summary>
    public class SharedAdminContentDisplaySettings
    {
        public bool DisplayLDAPConfig { get; set; }
    }
}
