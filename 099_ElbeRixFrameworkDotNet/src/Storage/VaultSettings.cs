/*
 * Holds the account name, key and engine type for a vault or sector store.
 */
namespace ElbeRix.Framework.DotNet.Storage
{
    public class VaultSettings
    {
        public string AccountName { get; set; }
        public string AccountKey { get; set; }
        public FileOrBlobEngine Type { get; set; }
    }
}
