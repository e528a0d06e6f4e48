/*
 * Extends the designer connector with an application package connector. The constructor passes
 * every argument unchanged to the base, which stores them, and the package connector is set
 * afterwards through its property.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedApplicationPackageDesignerConnector : SharedDesignerConnector
    {
        public SharedApplicationPackageDesignerConnector(string name, string description, string species, string type, string assemblyName, string uiType, string uiAssemblyName, IDictionary<string, string> configuration, string newConnectorName)
            : base(name, description, species, type, assemblyName, uiType, uiAssemblyName, configuration, newConnectorName)
        {

        }

        public SharedApplicationPackageConnector ApplicationPackageConnector { get; set; }
    }
}
