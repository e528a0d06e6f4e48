/*
 * Carries an Id and a Value for the name and code validation requests.
 */
namespace ElbeRix.Portal.Web.Models.Validators
{
	public class ValidateViewModel
	{
		public int Id { get; set; }
		public string Value { get; set; }
	}
}
