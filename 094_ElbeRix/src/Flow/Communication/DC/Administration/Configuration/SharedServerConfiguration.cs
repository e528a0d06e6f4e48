/*
 * Holds one server setting, ForceLogin, which is false until set.
 */
namespace ElbeRix.Flow.Communication.DC.Administration.Configuration
{
    public class SharedServerConfiguration
    {
        private bool _forceLogin;
        
        public bool ForceLogin { get { return _forceLogin; } set {_forceLogin = value;} }
    }
}
