/*
 * Carries the warnings and errors from validating a connector, each as a string array.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorValidationResults
    {
        public String[] Warnings { get; set; }

        public String[] Errors { get; set; }
    }
}
