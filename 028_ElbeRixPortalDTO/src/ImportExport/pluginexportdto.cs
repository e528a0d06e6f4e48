/*
 * Carries a plugin code and its command list for export; both properties are virtual.
 */
#region

using System.Collections.Generic;

#endregion

namespace ElbeRix.Portal.DTO.ImportExport
{
    public class PluginExportDto
    {
        #region Properties

        public virtual string Code { get; set; }

        public virtual IList<CommandExportDto> Commands { get; set; }

        #endregion
    }
}
