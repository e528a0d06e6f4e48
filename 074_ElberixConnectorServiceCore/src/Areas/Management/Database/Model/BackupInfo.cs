/*
 * Holds one backup's name, creation time with offset, and size.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model
{
    public class BackupInfo
    {
        public string Name { get; set; }
        public DateTimeOffset Created { get; set; }
        public long Size { get; set; }
    }
}
