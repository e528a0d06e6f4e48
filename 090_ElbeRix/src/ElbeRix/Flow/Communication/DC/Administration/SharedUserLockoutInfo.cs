using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    ///     object containing information about user lockouts
    /// </summary>
    [DataContract]
    public class SharedUserLockoutInfo
    {
        /// <summary>
        ///     <c>true</c> indicates that atleast one user is locked out
        /// </summary>
        [DataMember, Obsolete]
        public bool IsLockedOut { get; set; }
    }
}
