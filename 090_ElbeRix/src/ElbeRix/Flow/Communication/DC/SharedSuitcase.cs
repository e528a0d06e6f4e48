/*
 * Describes a suitcase definition: identifier, icon identifier, update interval in hours as a
 * double, and localized title. Its list of client authentication definitions is started empty by
 * the constructor.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
   public class SharedSuitcase
    {
        public SharedSuitcase()
        {
            AuthenticationDefinitions = new List<SharedClientAuthenticationDefinition>();
        }
        public Guid Identifier { get; set; }
        public string IconIdentifier { get; set; }
        public double UpdateIntervalHours { get; set; }
        public SharedMultilanguageString Title { get; set; }

        public List<SharedClientAuthenticationDefinition> AuthenticationDefinitions { get; set; }
    }
}
