/*
 * Read-only configuration: addresses for the flow server and session service, plus switches for
 * input data and single sign-on, each paired with its folder or shared secret.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface ISettings
    {
        public string FlowServerAddress { get; }
        public string Portal2SessionServiceAddress { get; }
        public bool EnableInputData { get; }
        public string InputDataFolder { get; }
        public bool EnableSso { get; }
        public string SsoCommonSecret { get; }
    }
}
