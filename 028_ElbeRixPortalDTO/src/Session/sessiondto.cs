/*
 * Holds a session's token, environment, user name and language, with lookup tables for system
 * users, environment and user custom properties, role ids and flow roles.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace ElbeRix.Portal.DTO.Session
{
    public class SessionDto
    {
        #region Public Properties

        public Guid Token { get; set; }

        public string Environment { get; set; }

        public string UserName { get; set; }

        public string Language { get; set; }

        /// <summary>
        /// No collection here is initialized, so each stays null until assigned.
        /// </summary>
        public Dictionary<string, string> SystemUsers { get; set; }

        public Dictionary<string, CustomProperty> EnvironmentCustomProperties { get; set; }

        public Dictionary<string, CustomProperty> UserCustomProperties { get; set; }

        public List<int> UserRoles { get; set; }

        public Dictionary<string, string> FlowRoles { get; set; }

        public List<Guid> FlowUserRoles { get; set; }

        #endregion
    }
}
