/*
 * Row recording that a machine asked for a repository cache refresh, and when.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Management.DBModel;

public class CacheRefresh
{
    public Guid Id { get; set; }
    public string Repository { get; set; }
    public string MachineName { get; set; }
    public DateTime At { get; set; }
}
