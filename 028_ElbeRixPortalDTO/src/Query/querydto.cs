/*
 * Holds a query's text and connector id, plus both a current and an old Guid identifier.
 */
#region

using System;

#endregion

namespace ElbeRix.Portal.DTO.Query
{
    /// <summary>
    /// The query dto.
    /// </summary>
    public class QueryDto
    {
        #region Public Properties

        public Guid OldId { get; set; }

        public Guid Id { get; set; }

        public string Value { get; set; }

        public int ConnectorId { get; set; }

        #endregion
    }
}
