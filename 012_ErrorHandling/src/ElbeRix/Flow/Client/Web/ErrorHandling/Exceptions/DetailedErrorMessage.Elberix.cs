/*
 * Serialized to JSON by the user-message checker to carry detail and technical text.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    public class DetailedErrorMessage
    {
        public string DetailText { get; set; }
        public string TechnicalInfo { get; set; }
    }
}
