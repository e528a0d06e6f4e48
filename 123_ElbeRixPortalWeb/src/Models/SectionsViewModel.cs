/*
 * Carries two sections in one PUT to /sections, each as its own named XML element.
 */
using System.Xml.Serialization;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/sections", "PUT")]
    public class SectionsViewModel
    {
        [XmlElement("SectionViewModelFirst")]
        public SectionViewModel SectionViewModelFirst { get; set; }

        /// <summary>
        /// Null when the request omits it.
        /// </summary>
        [XmlElement("SectionViewModelSecond")]
        public SectionViewModel SectionViewModelSecond { get; set; }
    }
}
