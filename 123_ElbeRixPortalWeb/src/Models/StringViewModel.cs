/*
 * Wraps a single string value in an object with one String property.
 */
namespace ElbeRix.Portal.Web.Models
{
	public class StringViewModel
	{
		public string String { get; set; }
	}
}
