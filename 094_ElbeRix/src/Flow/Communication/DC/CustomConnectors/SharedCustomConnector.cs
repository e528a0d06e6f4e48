/*
 * Holds three strings describing a custom connector: Species, DisplayName and AssemblyName. Each
 * is a plain get/set over its field, starts as null and is never validated.
 */
namespace ElbeRix.Flow.Communication.DC.CustomConnectors
{
    public class SharedCustomConnector
    {
        private string species;

        private string displayName;

        private string assemblyName;

        public string Species
        {
            get { return species; }
            set { species = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string AssemblyName
        {
            get { return assemblyName; }
            set { assemblyName = value; }
        }
    }
}
