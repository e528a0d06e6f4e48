/*
 * Wraps the result of reading license files as a single string that is already serialized. This
 * class neither builds nor parses it.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseFilesReadResult
    {
        #region ***Fields***

        private string serializedLicenseFilesReadResult;

        #endregion

        #region ***Properties***

        public string SerializedLicenseFilesReadResult
        {
            get { return serializedLicenseFilesReadResult; }
            set { serializedLicenseFilesReadResult = value; }
        }
        #endregion
    }
}
