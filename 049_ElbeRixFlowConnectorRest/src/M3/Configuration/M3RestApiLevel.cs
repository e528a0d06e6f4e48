/*
 * M3 REST API levels V1 and V2; no member is 0, so default is unnamed.
 */
namespace ElbeRix.Flow.Connector.Rest.M3.Configuration
{
    public enum M3RestApiLevel
    {
        V1 = 1,
        V2 = 2,
    }
}
