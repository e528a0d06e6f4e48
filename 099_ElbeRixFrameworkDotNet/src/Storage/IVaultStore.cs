/*
 * Extends IFileStore with string listings of files and directories.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.DotNet.Storage
{
    public interface IVaultStore : IFileStore
    {
        IEnumerable<string> Files { get; }
        IEnumerable<string> Directories { get; }
    }
}
