/*
 * Pairs an integer Id with a flow group Guid; holds no logic.
 */
#region

using System;

#endregion

namespace ElbeRix.Portal.DTO.Access
{
    public class FlowGroupBaseDto
    {
        #region Properties

        public int Id { get; set; }

        public Guid FlowGroupId { get; set; }

        #endregion
    }
}
