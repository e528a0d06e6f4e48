/*
 * Pairs a required credential with the password typed for it, with value equality over both, so
 * two entries match only when both credential and password are equal.
 */
namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class CredentialEntry
    {
        public CredentialEntry(RequiredCredential credential, string password)
        {
            Credential = credential;
            Password = password;
        }

        public RequiredCredential Credential { get; }

        public string Password { get; }

        public override int GetHashCode()
        {
            return Credential.GetHashCode() ^ Password.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as CredentialEntry;
            return other != null && other.Credential.Equals(Credential) && other.Password.Equals(Password);
        }
    }
}
