/*
 * Pairs a license violation message with an integer severity.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseViolation
    {
        public Int32 Severity { get; set; }

        public String Message { get; set; }
    }
}
