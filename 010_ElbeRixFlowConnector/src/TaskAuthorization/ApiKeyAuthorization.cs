/*
 * Task authorization holding a name, an API key name and the key value.
 */
namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    public class ApiKeyAuthorization:ITaskAuthorization
    {
        public string Name { get; set; }
        public string ApiKeyName { get; set; }
        public string Value { get; set; }
    }
}
