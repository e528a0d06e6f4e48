/*
 * Plain key/value pair of strings for views, with no logic.
 */
namespace ElbeRix.Portal.PortletPlugin.Models
{
	public class KeyValuePairViewModel
	{
		public string Key { get; set; }

		public string Value { get; set; }
	}
}
