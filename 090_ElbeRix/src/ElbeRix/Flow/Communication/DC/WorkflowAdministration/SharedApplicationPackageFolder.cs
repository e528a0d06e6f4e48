/*
 * Extends the folder type with a package identifier, a lock flag, a separate folder identifier and
 * a hashed key. SetFolderProperties copies the name and parent from another folder onto this one.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedApplicationPackageFolder : SharedFlowServerFolder
    {
        /// <summary>
        /// Passes identifier, name and parent to the base, and also stores folderIdentifier in
        /// FolderIdentifier, so Identifier and FolderIdentifier start equal. The base's
        /// three-argument path leaves the subscription link null.
        /// </summary>
        public SharedApplicationPackageFolder(Guid folderIdentifier, string name, Guid parentIdentifierOrEmptyGuid,
            bool locked, Guid applicationPackageIdentifier, string hashedKey)
            : base(folderIdentifier, name, parentIdentifierOrEmptyGuid)
        {
            this.ApplicationPackageIdentifier = applicationPackageIdentifier;
            Locked = locked;
            FolderIdentifier = folderIdentifier;
            HashedKey = hashedKey;
        }

        /// <summary>
        /// Copies only Name and ParentIdentifierOrEmptyGuid. Identifiers, subscription link, lock
        /// and key stay as they were, and a null argument throws.
        /// </summary>
        public void SetFolderProperties(SharedFlowServerFolder flowServerFolder)
        {
            this.Name = flowServerFolder.Name;
            this.ParentIdentifierOrEmptyGuid = flowServerFolder.ParentIdentifierOrEmptyGuid;
        }

        public SharedApplicationPackageFolder()
        {
        }

        public Guid ApplicationPackageIdentifier { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// Set independently of the base Identifier, so the two can differ once either one is
        /// reassigned.
        /// </summary>
        public Guid FolderIdentifier { get; set; }
        public string HashedKey { get; set; }
    }
}
