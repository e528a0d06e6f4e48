namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    /// <summary>
    ///     Partner tags is a way to customize partner configuration based on a partner-by-partner basis
    /// </summary>
    public class PartnerTag
    {
        /// <summary>
        ///     The tag, with format "OrgTag = Value"
        /// </summary>
        public string Tag { get; set; }
    }
}
