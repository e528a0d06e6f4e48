/*
 * Reads one command element of the application XML into its name, visibility, documentation and
 * the connector-specific element the connector executes, and writes it back in the same shape.
 */
namespace ElbeRix.Connector.Application
{
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    public class CommandConfiguration
    {
        public string Name { get; set; }

        public bool IsPublic { get; set; }

        public string DocumentationText { get; set; }

        public XElement ConnectorConfigurationEl { get; set; }

        public static CommandConfiguration Parse(XElement commandEl)
        {
            var ns = ApplicationConfiguration.ConnectorApplicationNamespace;
            var documentationEl = commandEl.Element(ns + "documentation");
            var isPublicEl = commandEl.Attribute("public");
            // The connector element is the first child outside the application namespace, and
            // First throws InvalidOperationException if there is none. A missing name attribute
            // throws NullReferenceException. XmlConvert.ToBoolean accepts true, false, 1 and 0,
            // and a command without the attribute is not public.
            return new CommandConfiguration
            {
                Name = commandEl.Attribute("name").Value,
                ConnectorConfigurationEl = commandEl.Elements().First(el => el.Name.Namespace != ns),
                DocumentationText = documentationEl != null ? documentationEl.Value : string.Empty,
                IsPublic = isPublicEl != null && XmlConvert.ToBoolean(isPublicEl.Value)
            };
        }

        public XElement ToXElement()
        {
            var ns = ApplicationConfiguration.ConnectorApplicationNamespace;

            // public is written through XmlConvert as true or false, and documentation is always
            // emitted, empty when there was none, so Parse can read the result back.
            return new XElement(
                ns + "command", 
                new XAttribute("name", this.Name),
                new XAttribute("public", this.IsPublic),
                new XElement(ns + "documentation", this.DocumentationText),
                this.ConnectorConfigurationEl);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
