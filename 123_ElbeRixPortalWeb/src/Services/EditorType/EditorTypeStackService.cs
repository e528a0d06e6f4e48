/*
 * Lists the name of every member of the EditorType enum as a string, for authorized callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Portal.Web.Services.EditorType
{
    [NcAuthorize]
    public class EditorTypeStackService : Service
    {
        public IEnumerable<string> Get(EditorTypeRequest request)
        {
            // Enum.GetValues returns members sorted by underlying value, so the names come out in
            // that order.
            return Enum.GetValues(typeof(ElbeRix.Portal.DTO.DataSource.EditorType)).Cast<ElbeRix.Portal.DTO.DataSource.EditorType>().Select(n => n.ToString()).ToList();
        }
    }
}
