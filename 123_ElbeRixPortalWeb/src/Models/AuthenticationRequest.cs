using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{

    /// <summary>
    /// This class holds all the parameters for authenticating user. 
    /// </summary>
    public class AuthenticationRequest
    {
        /// <summary>
        /// User login name
        /// </summary>
        /// <value>The name of the user.</value>
        [XmlAttribute("UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Environment in which user wants to login.
        /// </summary>
        /// <value>The environment.</value>
        [XmlAttribute("Environment")]
        public string Environment { get; set; }

        /// <summary>
        /// Currently selected language 
        /// </summary>
        /// <value>The language.</value>
        [XmlAttribute("Language")]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this user is logged in anonymously (only guest
        /// user roles and guest user roles panel should be visible).
        /// </summary>
        [XmlAttribute("Anonymous")]
        public bool Anonymous { get; set; }

        /// <summary>
        /// User credentials
        /// </summary>
        /// <value>The credentials.</value>
        [XmlArray("Credentials")]
        [XmlArrayItem("Credential")]
        public IList<CredentialViewModel> Credentials { get; set; }
    }
}
