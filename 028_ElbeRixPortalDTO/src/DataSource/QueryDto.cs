/*
 * Pairs a query's id and text with a connector name.
 */
using System;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class QueryDto
    {
        public Guid Id { get; set; }
        public string Value { get; set; }
        public string ConnectorName { get; set; }
    }
}
