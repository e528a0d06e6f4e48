/*
 * Holds a directory group's distinguished name and derives a short FriendlyName from it, which
 * ToString also returns.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedActiveDirectoryGroups
    {
        private const string CN_ = "CN=";

        private const string COMA = ",";

        private readonly Lazy<string> friendlyName;

        public string DistinguishedName { get; set; }


        public SharedActiveDirectoryGroups()
        {
            
            // The name is computed on the first read and then cached, so setting DistinguishedName
            // afterwards does not change FriendlyName.
            friendlyName = new Lazy<string>(GetFriendlyName);
        }

        private string GetFriendlyName()
        {
            if (string.IsNullOrEmpty(DistinguishedName))
                return DistinguishedName;

            var fixedDn = DistinguishedName;

            // With both markers present, CN=Sales,OU=Groups gives Sales, but OU=Sales,CN=X gives
            // OU=Sales, because only the text before the first comma is kept.
            if( DistinguishedName.Contains(CN_) && DistinguishedName.Contains(COMA) )
                fixedDn = fixedDn.Split(',')[0].Replace(CN_, "");

            return fixedDn;
        }

        public string FriendlyName => friendlyName.Value;

        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
