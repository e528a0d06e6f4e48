/*
 * Holds one exported portal together with its content entries.
 */
#region

using System.Collections.Generic;

#endregion

namespace ElbeRix.Portal.DTO.ImportExport
{
    public class ExportDto
    {
        #region Constructors and Destructors

        public ExportDto()
        {
            // Contents starts empty, so entries can be added without a null check.
            Contents = new List<ContentExportDto>();
        }

        #endregion

        #region Properties

        public PortalExportDto Portal { get; set; }

        public IList<ContentExportDto> Contents { get; set; }

        #endregion
    }
}
