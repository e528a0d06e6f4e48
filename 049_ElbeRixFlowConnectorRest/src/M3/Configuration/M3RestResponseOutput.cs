/*
 * Chooses EmptyRecord or NilRecord for M3 REST response output; EmptyRecord is 0, the default.
 */
namespace ElbeRix.Flow.Connector.Rest.M3.Configuration
{
    public enum M3RestResponseOutput
    {
        EmptyRecord = 0,
        NilRecord = 1,
    }
}
