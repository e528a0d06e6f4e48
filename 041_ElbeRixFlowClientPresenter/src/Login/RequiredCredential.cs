/*
 * Names a credential a user must supply, by system and user name, with value equality so that
 * duplicates compare equal; the collection copies its input into a list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class RequiredCredential
    {
        public RequiredCredential(string systemName, string userName)
        {
            SystemName = systemName;
            UserName = userName;
        }
        
        public string SystemName { get; }
        public string UserName { get; }
        
        public override int GetHashCode()
        {
            // Hashes the same pair that Equals compares, so equal objects produce equal hash
            // codes.
            return(SystemName, UserName).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is RequiredCredential credential && credential.SystemName.Equals(SystemName) && credential.UserName.Equals(UserName);
        }
    }
    
    public class RequiredCredentialCollection
    {
        public RequiredCredentialCollection(IEnumerable<RequiredCredential> credentials)
        {
            // ToList copies the sequence once, so a lazy query is not run again each time
            // Credentials is enumerated.
            Credentials = credentials.ToList();
        }        

        public IEnumerable<RequiredCredential> Credentials { get; }
    }
}
