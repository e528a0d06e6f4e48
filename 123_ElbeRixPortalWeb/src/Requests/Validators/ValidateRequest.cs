/*
 * Shared body for the validate routes: an item Id and a Value string.
 */
namespace ElbeRix.Portal.Web.Requests.Validators
{
    public class ValidateRequest
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
