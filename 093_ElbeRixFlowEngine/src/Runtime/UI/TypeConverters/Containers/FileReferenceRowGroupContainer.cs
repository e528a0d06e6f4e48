/*
 * Wraps a sequence of FileReferenceRow entries, stored as passed without copying.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;

    public class FileReferenceRowGroupContainer
    {
        public FileReferenceRowGroupContainer(IEnumerable<FileReferenceRow> rows)
        {
            this.Rows = rows;
        }

        public IEnumerable<FileReferenceRow> Rows { get; private set; }
    }
}
