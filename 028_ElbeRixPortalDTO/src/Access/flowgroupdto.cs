/*
 * Holds a flow group's Guid identifier and name, with no logic.
 */
#region

using System;

#endregion

namespace ElbeRix.Portal.DTO.Access
{
    public class FlowGroupDto
    {
        #region Properties

        public Guid Id { get; set; }

        public string Name { get; set; }

        #endregion
    }
}
