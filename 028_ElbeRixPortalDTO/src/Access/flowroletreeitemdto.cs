/*
 * One node in a recursive flow role tree, with display and selection fields.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace ElbeRix.Portal.DTO.Access
{
    public class FlowRoleTreeItemDto
    {
        #region Properties

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string CssClass { get; set; }

        public string Type { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// This list is not initialized here, so leaf nodes may hold null.
        /// </summary>
        public List<FlowRoleTreeItemDto> Children { get; set; }

        #endregion
    }
}
