/*
 * Stored query: an id, its value and the name of the connector it uses.
 */
using System;
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;
public class QueryDto
{
    public Guid Id { get; set; }
    public string Value { get; set; }
    public string ConnectorName { get; set; }
}
