/*
 * Yes/No setting for leading-zero numbers as text; Yes is 0, so it is the default.
 */
namespace ElbeRix.Flow.Connector.Rest.M3.Configuration
{
    public enum M3LeadingZeroNumberAsText
    {
        Yes,
        No
    }
}
