/*
 * Holds a lock key with its lock status and a master-key flag.
 */
namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageLockDetails
    {
        public string Key { get; set; }
        public bool LockStatus { get; set; }
        public bool MasterKey { get; set; }
    }
}
