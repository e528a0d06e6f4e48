/*
 * Pairs a flow credential bundle with a separate identity token string.
 */
namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedOpenIdFlowCredential
    {
        public SharedFlowCredential FlowCredential { get; set; }

        public string IdToken { get; set; }
    }
}
