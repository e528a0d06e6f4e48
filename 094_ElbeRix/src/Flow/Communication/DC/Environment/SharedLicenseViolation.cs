/*
 * Pairs an int severity with a message string. Neither accessor limits the severity range or
 * checks the message for null.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseViolation
    {
        private int severity;

        private string message;

        public int Severity
        {
            get { return severity; }
            set { severity = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
