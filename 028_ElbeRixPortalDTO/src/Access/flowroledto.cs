/*
 * Holds a flow role's Guid identifier and name, with no logic.
 */
#region

using System;

#endregion

namespace ElbeRix.Portal.DTO.Access
{
    public class FlowRoleDto
    {
        #region Properties

        public Guid Id { get; set; }

        public string Name { get; set; }

        #endregion
    }
}
