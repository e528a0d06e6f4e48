/*
 * Wraps an Active Directory group's distinguished name and derives a short display name from it,
 * which ToString also returns.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Shared class
    /// </summary>
    public class SharedActiveDirectoryGroups
    {
        private const string CN_ = "CN=";
        private const string COMA = ",";

        private string _distinguishedName;

        public string DistinguishedName
        {
            get { return _distinguishedName; }
            set { _distinguishedName = value; }
        }

        public string FriendlyName
        {
            get
            {
                // Null or empty names are returned unchanged, so FriendlyName can be null.
                if (string.IsNullOrEmpty(DistinguishedName))
                    return DistinguishedName;

                var result = DistinguishedName;

                // Both markers must appear somewhere in the name. For example,
                // "CN=Sales,OU=Groups" becomes "Sales". A name without a comma, such as
                // "CN=Sales", is returned whole.
                if (DistinguishedName.Contains(CN_) &&
                    DistinguishedName.Contains(COMA))
                {
                    // The code takes the text before the first comma and removes every "CN=" in
                    // it. For "OU=X,CN=Y", the result is "OU=X".
                    result = result.Split(',')[0].Replace(CN_, "");
                }
                return result;
            }
        }

        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
