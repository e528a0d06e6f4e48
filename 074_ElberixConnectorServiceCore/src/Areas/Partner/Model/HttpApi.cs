namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    /// <summary>
    ///     Templated Base Uri: https://{domain}:{port}/oauth/{version}. Templates are optional
    /// </summary>
    public class HttpBaseUri
    {
        /// <summary>
        ///     Local Guid to identify this template
        /// </summary>
        public Guid Id{ get; set; }

        /// <summary>
        ///     Is it valid for use?
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        ///     Actual Base Uri
        /// </summary>
        public string Uri { get; set; }
    }

    /// <summary>
    ///     Integration type which allows message delivery over http 
    /// </summary>
    public class HttpApi : PartnerIntegration
    {
        /// <summary>
        /// Several base URIs may be kept. Enabled marks the usable ones and Id tells them apart.
        /// The list starts empty.
        /// </summary>
        public IList<HttpBaseUri> BaseUris { get; set; } = new List<HttpBaseUri>();
    }
}
