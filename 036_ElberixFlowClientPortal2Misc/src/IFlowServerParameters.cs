/*
 * Read-only values an implementer supplies for flow-server calls, such as keys, a secret token,
 * language and user; all are strings.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface IFlowServerParameters
    {
        public string SittingKey { get;  }
        public string SecretToken { get; }
        public string LanguageCode { get; }
        public string UserName { get; }
        public string WorkflowIdentity { get; }
        public string OperatingSystem { get; }
        public string CustomPropertyName { get; }
    }
}
