using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.IO.Packaging;
using ElbeRix.Flow.Common;
using System;
using System.Linq;
using System.Resources;

namespace ElbeRix.Flow.Connector.Util
{
    /// <summary>
    /// A package containing multiple flow connector configurations
    /// </summary>
    public class FlowConnectorPackage
    {
        const string ELEMENT_NAME = "configuration";
        const string CONNECTORS_ELEMENT = "connectors";
        const string USER_CUSTOM_PROPERTIES_ELEMENT = "userCustomProperties";
        const string ENVIRONMENT_CUSTOM_PROPERTIES_ELEMENT = "environmentCustomProperties";

        /// <summary>
        /// Initialized here because the stream constructor only appends to these lists, and the old
        /// layout never adds anything.
        /// </summary>
        private List<CustomProperty> userCustomProperties = new List<CustomProperty>();
        private List<CustomProperty> environmentCustomProperties = new List<CustomProperty>();

        #region properties

        /// <summary>
        /// The uri within the package where the configurations are stored
        /// </summary>
        private Uri ConfigurationsDocumentUri
        {
            // Reading and writing must use the same part name; CreatePartUri turns it into the
            // absolute part URI `/Configurations.xml`.
            get { return PackUriHelper.CreatePartUri(new Uri("Configurations.xml", UriKind.Relative)); }
        }

        /// <summary>
        /// One or more configurations to be used to run flows
        /// </summary>
        public IEnumerable<FlowConnectorConfiguration> ConnectorConfigurations { get; private set; }

        /// <summary>
        /// Custom properties that are visible to connectors - user settable
        /// </summary>
        public IReadOnlyList<CustomProperty> UserCustomProperties
        {
            get { return this.userCustomProperties; }
        }

        /// <summary>
        /// Custom properties that are visible to connectors - internal use
        /// </summary>
        public IReadOnlyList<CustomProperty> EnvironmentCustomProperties
        {
            get { return this.environmentCustomProperties; }
        }
        #endregion


        #region constructors
        /// <summary>
        /// Creates a package from a list of flow connector configurations
        /// </summary>
        /// <param name="connectorConfigurations">the configurations to be stored in the package</param>
        public FlowConnectorPackage(IEnumerable<FlowConnectorConfiguration> connectorConfigurations, IEnumerable<CustomProperty> environmentCustomProperties, IEnumerable<CustomProperty> userCustomProperties)
        {
            // ToList takes a snapshot so later changes to the caller's collections do not reach
            // the package; a null argument throws ArgumentNullException.
            this.ConnectorConfigurations = connectorConfigurations.ToList();
            this.userCustomProperties = userCustomProperties.ToList();
            this.environmentCustomProperties = environmentCustomProperties.ToList();
        }
        #endregion

        /// <summary>
        /// Creates a package from a package archive
        /// </summary>
        /// <param name="archiveFile">the package archive file</param>
        public FlowConnectorPackage(FileInfo archiveFile) : this(archiveFile.OpenRead())
        {
        }

        /// <summary>
        /// Creates a package from a steam
        /// </summary>
        /// <param name="stream">the package archive stream</param>
        public FlowConnectorPackage(Stream stream)
        {
            // The constructor takes ownership of the stream and disposes it, which is what closes
            // the file handle opened by the FileInfo constructor.
            using (stream)
            {
                // Opened read-only; GetPart throws if the archive has no configurations part.
                using (var package = Package.Open(stream, FileMode.Open, FileAccess.Read))
                {
                    // Read the configurations part
                    var configurationsPart = package.GetPart(this.ConfigurationsDocumentUri);
                    using (var configurationsPartStream = configurationsPart.GetStream())
                    {
                        // From here, a document whose root is not named `configuration` is read as
                        // the old layout: every child of the root is loaded as a connector
                        // whatever its name, and both custom property lists stay empty.
                        var doc = XDocument.Load(configurationsPartStream);

                        /* PREVIOUS VERSIONS OF CONFIGURATIONS.XML FILES DID NOT HAVE THE TOP LEVEL `<configuration>` ELEMENT. this code makes sure we can handle both files with and without that element. The elements underneath ARE the same */

                        var configuration = doc.Element(ELEMENT_NAME);

                        // Check whether the document version is old
                        if (configuration == null)
                        {
                            // Get the connector configurations, and load each configuration
                            this.ConnectorConfigurations =
                                (from el in doc.Root.Elements()
                                select new FlowConnectorConfiguration(el)).ToList();
                        }
                        // NEW DOCUMENT VERSION HAS A ROOT `<configuration>` ELEMENT
                        else
                        {

                            var connectorsElement = configuration.Element(CONNECTORS_ELEMENT);

                            // In the new layout the connectors section is required, while either
                            // custom property section may be absent and leaves its list empty.
                            if (connectorsElement == null)
                            {
                                throw new Exception(String.Format("Missing '{0}' element", CONNECTORS_ELEMENT));
                            }

                            // Get the connector configurations, and load each configuration
                            this.ConnectorConfigurations =
                                (from el in connectorsElement.Elements("connector")
                                select new FlowConnectorConfiguration(el)).ToList();

                            // User custom properties
                            var userCustomPropertiesElement = configuration.Element(USER_CUSTOM_PROPERTIES_ELEMENT);
                            if (userCustomPropertiesElement != null)
                            {
                                // Only children named `customProperty` are read; any other
                                // children are ignored, as with `connector` above.
                                foreach (var el in userCustomPropertiesElement.Elements("customProperty"))
                                {
                                    this.userCustomProperties.Add(new CustomProperty(el));
                                }
                            }

                            // Environment custom properties
                            var environmentCustomPropertiesElement = configuration.Element(ENVIRONMENT_CUSTOM_PROPERTIES_ELEMENT);

                            if (environmentCustomPropertiesElement != null)
                            {
                                foreach (var el in environmentCustomPropertiesElement.Elements("customProperty"))
                                {
                                    this.environmentCustomProperties.Add(new CustomProperty(el));
                                }
                            }
                        }
                    }
                }
            }
        }

        private XDocument CreateConfigurationsDocument()
        {
            // Writing always produces the new layout with all three sections, even when empty, so
            // reading it back takes the `configuration` branch.
            return new XDocument(
                new XElement(ELEMENT_NAME, 
                    new XElement(CONNECTORS_ELEMENT, this.ConnectorConfigurations.Select(c => c.AsXElement)),
                    new XElement(USER_CUSTOM_PROPERTIES_ELEMENT, UserCustomProperties.Select(n => n.AsXElement)),
                    new XElement(ENVIRONMENT_CUSTOM_PROPERTIES_ELEMENT, EnvironmentCustomProperties.Select(n => n.AsXElement))
                ));
        }
        

        /// <summary>
        /// Returns the package as a stream
        /// </summary>
        public Stream GetStream()
        {
            var stream = new MemoryStream();
            using (var package = Package.Open(stream, FileMode.Create))
            {
                // Stored as an XML part at maximum compression.
                var configurationPart = package.CreatePart(this.ConfigurationsDocumentUri, "application/xml", CompressionOption.Maximum);
                using (var configurationsPartStream = configurationPart.GetStream())
                {
                    var doc = CreateConfigurationsDocument();
                    doc.Save(configurationsPartStream);
                }
            }
            // Rewind so callers read the archive from its start; it is set only after the package
            // is disposed, since disposing is what flushes the zip contents into the stream.
            stream.Position = 0;
            return stream;
        }

        
    }
}
