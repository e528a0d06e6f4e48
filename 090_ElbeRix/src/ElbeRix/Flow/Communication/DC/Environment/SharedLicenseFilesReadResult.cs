/*
 * Wraps the result of reading license files as one serialized string.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseFilesReadResult
    {
        public String SerializedLicenseFilesReadResult { get; set; }
    }
}
