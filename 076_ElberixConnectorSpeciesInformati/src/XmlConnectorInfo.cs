/*
 * Holds one connector description whose values are copied from the attributes of an XML element.
 * The caller supplies the custom flag, since the element itself does not carry it.
 */
using System.Xml.Linq;

namespace Elberix.Connector.SpeciesInformation.XmlConfiguration
{
    public class XmlConnectorInfo
    {
        /// <summary>
        /// Species and display name given to the synthetic custom entry that the provider appends
        /// to its non-custom listing.
        /// </summary>
        public const string CUSTOM_CONNECTOR_SPECIES = "CustomConnector";
        public const string CUSTOM_CONNECTOR_UI_TYPE = "ElbeRix.Flow.ApiConnector.UI.ApiConnectorUI";
        public string Species { get; set; }
        public string DisplayName { get; set; }
        public string TypeName { get; set; }
        public string AssemblyName { get; set; }
        public string UiTypeName { get; set; }
        public string UiAssemblyName { get; set; }
        public bool IsCustom { get; set; }


        /// <summary>
        /// Attribute names are matched exactly and case-sensitively. Any absent attribute leaves
        /// its property null instead of throwing, so even Species can end up null.
        /// </summary>
        public static XmlConnectorInfo FromXElement(XElement element, bool isCustom)
        {
            var uiTypeName = GetAttributeValue(element, "uitype");

            return new XmlConnectorInfo
            {
                Species = GetAttributeValue(element, "species"),
                DisplayName = GetAttributeValue(element, "displayName"),
                TypeName = GetAttributeValue(element, "type"),
                AssemblyName = GetAttributeValue(element, "assemblyname"),
                UiTypeName = uiTypeName,
                UiAssemblyName = GetAttributeValue(element, "uiassemblyname"),
                IsCustom = isCustom
            };
        }

        private static string GetAttributeValue(XElement element, string attributeName)
        {
            // The null-conditional turns a missing attribute into a null value.
            return element.Attribute(attributeName)?.Value;
        }
    }
}
