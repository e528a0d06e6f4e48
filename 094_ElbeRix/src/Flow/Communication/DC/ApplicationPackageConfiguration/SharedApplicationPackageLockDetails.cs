namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    /// <summary>
    /// Class used by lock functionality for template attribute/client configuration
    /// </summary>
    public class SharedApplicationPackageLockDetails
    
    {
        /// <summary>
        /// Holds the Guid as text, so comparing keys is an ordinary string comparison, and case or
        /// format differences make two keys unequal.
        /// </summary>
        private string key;
        private bool lockstatus;

        /// <summary>
        /// The key as guid identifier
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }
        /// <summary>
        /// The lockstatus of this key. Returns true if the key is already locked
        /// and false if it can be locked
        /// </summary>
        public bool LockStatus
        {
            // True means the key is already locked and false means it can still be locked; the
            // default of false after construction therefore reads as "lockable".
            get
            {
                return lockstatus;
            }
            set
            {
                lockstatus = value;
            }
        }
    }

}
