/*
 * Pairs a group heading text with the file references listed under it. Both are stored as passed.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Model.UI;

    public class FileReferenceRowContainer
    {
        public FileReferenceRowContainer(string groupText, IEnumerable<FileReference> fileReferences)
        {
            this.GroupText = groupText;
            this.FileReferences = fileReferences;
        }

        public string GroupText { get; private set; }

        public IEnumerable<FileReference> FileReferences { get; private set; }
    }
}
