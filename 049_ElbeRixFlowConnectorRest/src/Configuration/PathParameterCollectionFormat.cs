/*
 * Path collection formats, valued 1 to 4 with no zero or Undefined member.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public enum PathParameterCollectionFormat
    {
        Csv = 1,
        Ssv = 2,
        Tsv = 3,
        Pipes = 4,
    }
}
