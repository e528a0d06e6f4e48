/*
 * Carries per-user options, which here consist of a single language code.
 */
namespace ElbeRix.Flow.Communication.DC
{
	public class SharedUserOptions
	{
		public string LanguageCode { get; set; }
	}
}
