/*
 * Holds one translated value together with the language code it belongs to.
 */
namespace ElbeRix.Flow.Communication.DC
{
	public class SharedTranslation
	{
		public string LanguageCode { get; set; }
		
		public string Value { get; set; }
	}
}
