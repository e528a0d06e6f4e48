/*
 * Holds the detail and technical text that a checker serialises into JSON for DetailedMessage.
 */
namespace ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions
{
    public class DetailedErrorMessage
    {
        #region Properties

        public string DetailText { get; set; }
        public string TechnicalInfo { get; set; }

        #endregion
    }
}
