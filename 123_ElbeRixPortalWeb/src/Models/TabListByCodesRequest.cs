/*
 * POST /listOfTabsByCodes request naming the wanted tabs by their Guid codes.
 */
using ElbeRix.Portal.Web.Serialization;
using NServiceKit.ServiceHost;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/listOfTabsByCodes", "POST")]
    [XmlSerializerFormat]
    public class TabListByCodesRequest
    {
        /// <summary>
        /// Null if the body omits it.
        /// </summary>
        public List<Guid> Codes { get; set; }
    }
}
