/*
 * Holds an older version of the flow home address, server address and server time. The static
 * GetFromPreviousVersion method rebuilds an instance from an archived JSON object through
 * BcSerializer.DeserializeArchive.
 */
using System;

using ElbeRix.Framework.Json.BackwordCompatibility;

namespace ElbeRix.Flow.Communication.DC.Archive.SharedFlowHomeInfo
{
    public class SharedFlowHomeInfoVer1
    {
        private string _flowHomeAddress;
        private string _serverAddress;
        /// <summary>
        /// Equals DateTime.MinValue until set.
        /// </summary>
        private DateTime _serverTime;

        public string FlowHomeAddress { get { return _flowHomeAddress; } set { _flowHomeAddress = value; } }
        public string ServerAddress { get { return _serverAddress; } set { _serverAddress = value; } }
        public DateTime ServerTime { get { return _serverTime; } set { _serverTime = value; } }

        #region IArchiverOldVersions
        
        /// <summary>
        /// Delegates all mapping from the JSON object to BcSerializer.DeserializeArchive.
        /// </summary>
        public static SharedFlowHomeInfoVer1 GetFromPreviousVersion(BcJObject jObject)
        {
            return BcSerializer.DeserializeArchive<SharedFlowHomeInfoVer1>(jObject);
        }
        
        #endregion
    }
}
