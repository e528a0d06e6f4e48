/*
 * Portal inbox entry with a string identifier and a title.
 */
namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalInboxItem
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
