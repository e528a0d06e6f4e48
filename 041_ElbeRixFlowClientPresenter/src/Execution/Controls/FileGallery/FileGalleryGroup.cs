/*
 * Builds the control tree for a file gallery: a header, one expandable selector per category with
 * its files as children, the uncategorized files, and an add button, each keyed by a fresh Guid in
 * a GroupMemberTree. The bridges receive closures that capture this tree and the button's id.
 * Later add, delete and expand events therefore change the same tree and send each change to the
 * update receiver under the group's id. New files are inserted before the button. Files inside
 * categories get no-op delete and add actions, so only uncategorized files change the tree when
 * added or deleted.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryGroup : IControlGroup
    {
        private readonly GroupMemberTree _items;

        public static FileGalleryGroup Create(
            Guid controlGroupId,
            IControlPresenterFactory presenterFactory, 
            IFileGalleryQuerist querist,
            IFileGalleryMutator mutator,
            IControlGroupUpdateReceiver updateReceiver)
        {
            GroupMemberTree memberTree = new GroupMemberTree();

            // The visibility flag is true only when the querist returns a non-empty prompt, so an
            // empty prompt adds a hidden header.
            memberTree.Add(
                Guid.NewGuid(),
                CreateHeader(querist, presenterFactory),
                !string.IsNullOrEmpty(querist.Prompt()));

            // The button id is created before the loops because the remove and insert closures of
            // uncategorized files capture it, even though the button is added to the tree last.
            Guid buttonId = Guid.NewGuid();

            foreach(FileGalleryFileCategory category in querist.Categories())
            {
                Guid id = Guid.NewGuid();

                // Each category's callbacks show or hide only its own children, because id is a
                // new local in every iteration and each closure captures its own copy.
                FileGalleryCategoryBridge categoryBridge = new FileGalleryCategoryBridge(
                    category,
                    () => updateReceiver.Update(controlGroupId, memberTree.SetChildrenVisible(id, true)),
                    () => updateReceiver.Update(controlGroupId, memberTree.SetChildrenVisible(id, false)));

                // The file selectors come from a lazy iterator, so they are built only when the
                // tree enumerates the sequence; the last flag is false for categories marked
                // DefaultCollapsed.
                memberTree.Add(
                    id,
                    new FileGalleryCategorySelector(
                        presenterFactory.CreateFileGalleryCategoryPresenter(categoryBridge, categoryBridge)),
                    CreateCategoryMembers(
                        querist,
                        mutator,
                        presenterFactory,
                        category,
                        () => { },
                        _ => { }),
                    true,
                    !category.DefaultCollapsed);
            }

            foreach(FileGalleryFile file in querist.UncategorizedFiles())
            {
                Guid id = Guid.NewGuid();

                // The delete closure captures this file's id, so a delete removes exactly this
                // entry; the add closure inserts the new file before the button.
                FileGalleryFileSelector fileSelector = CreateItem(
                    querist, 
                    mutator, 
                    presenterFactory, 
                    file, 
                    () => Remove(updateReceiver, controlGroupId, memberTree, id, querist, buttonId), 
                    addedFile => Insert(updateReceiver, controlGroupId, memberTree, addedFile, querist, mutator, presenterFactory, buttonId));

                memberTree.Add(id, fileSelector, true);
            }

            // The button's add action goes through the same Insert path as adds raised by file
            // items.
            FileGalleryButtonBridge buttonBridge = new FileGalleryButtonBridge(
                querist, 
                mutator, 
                addedFile => Insert(updateReceiver, controlGroupId, memberTree, addedFile, querist, mutator, presenterFactory, buttonId));

            FileGalleryButtonSelector buttonSelector = new FileGalleryButtonSelector(presenterFactory.CreateFileGalleryButtonPresenter(buttonBridge, buttonBridge));

            memberTree.Add(
                buttonId,
                buttonSelector,
                AddButtonVisibility(querist));

            return new FileGalleryGroup(memberTree);
        }

        /// <summary>
        /// Sends up to three updates in order: the removal, the button's recomputed visibility,
        /// and, when many adds are allowed, the selector count minus one.
        /// </summary>
        private static void Remove(IControlGroupUpdateReceiver updateReceiver, Guid controlGroupId, GroupMemberTree memberTree, Guid id, IFileGalleryQuerist querist, Guid buttonId)
        {
            updateReceiver.Update(controlGroupId, memberTree.Remove(id));
            updateReceiver.Update(controlGroupId, memberTree.SetHeadVisible(buttonId, AddButtonVisibility(querist)));
            if (querist.AllowAddMany())
            {
                updateReceiver.Update(controlGroupId, memberTree.ControlSelectors.Count() - 1);
            }
        }

        private static void Insert(IControlGroupUpdateReceiver updateReceiver, Guid controlGroupId, GroupMemberTree memberTree, FileGalleryFile file, IFileGalleryQuerist querist, IFileGalleryMutator mutator, IControlPresenterFactory presenterFactory, Guid buttonId)
        {
            // A fresh id lets the new item's own delete closure find it later; its add closure
            // calls Insert again for further files.
            Guid id = Guid.NewGuid();
            
            FileGalleryFileSelector selector = CreateItem(querist, mutator, presenterFactory, file, () => Remove(updateReceiver, controlGroupId, memberTree, id, querist, buttonId), addedFile => Insert(updateReceiver, controlGroupId, memberTree, addedFile, querist, mutator, presenterFactory, buttonId));

            updateReceiver.Update(controlGroupId, memberTree.InsertBefore(id, buttonId, selector, true));
            updateReceiver.Update(controlGroupId, memberTree.SetHeadVisible(buttonId, AddButtonVisibility(querist)));
            if (querist.AllowAddMany())
            {
                updateReceiver.Update(controlGroupId, memberTree.ControlSelectors.Count() - 1);
            }
        }

        private static bool AddButtonVisibility(IFileGalleryQuerist querist)
        {
            // && binds tighter than ||, so this is (AllowAdd and no added files) or AllowAddMany.
            // Example: AllowAdd true, AllowAddMany false, one deletable file gives false, which
            // hides the button after the first upload.
            return querist.AllowAdd() && NumberOfAddedFiles(querist) == 0 || querist.AllowAddMany();
        }

        private static int NumberOfAddedFiles(IFileGalleryQuerist querist)
        {
            // Only deletable uncategorized files count as added; files in categories and
            // non-deletable files are ignored.
            return querist.UncategorizedFiles().Count(f => f.IsDeletable);
        }

        private static FileGalleryFileSelector CreateItem(
            IFileGalleryQuerist querist,
            IFileGalleryMutator mutator,
            IControlPresenterFactory presenterFactory,
            FileGalleryFile file,
            Action deleteFileAction, 
            Action<FileGalleryFile> fileAddedAction)
        {
            // One bridge object is passed as both arguments to the presenter factory, so it serves
            // both roles.
            var fileBridge = new FileGalleryFileBridge(
                querist,
                mutator,
                file,
                deleteFileAction,
                fileAddedAction);

            return new FileGalleryFileSelector(
                presenterFactory.CreateFileGalleryFilePresenter(
                    fileBridge,
                    fileBridge));
        }

        private static FileGalleryHeaderSelector CreateHeader(IFileGalleryQuerist querist, IControlPresenterFactory presenterFactory)
            => new FileGalleryHeaderSelector(
                presenterFactory.CreateFileGalleryHeaderPresenter(
                    new FileGalleryHeaderBridge(
                        querist.Prompt())));

        private static IEnumerable<FileGalleryFileSelector> CreateCategoryMembers(
            IFileGalleryQuerist querist,
            IFileGalleryMutator mutator,
            IControlPresenterFactory presenterFactory,
            FileGalleryFileCategory category, 
            Action deleteFilesAction,
            Action<FileGalleryFile> addFileAction)
        {
            foreach (FileGalleryFile file in category.Files)
            {
                yield return CreateItem(querist, mutator, presenterFactory, file, deleteFilesAction, addFileAction);
            }
        }

        private FileGalleryGroup(GroupMemberTree items)
        {
            _items = items;
        }

        public IEnumerable<IControlSelector> ControlSelectors()
        {
            // Yields from the tree on every call, so each enumeration shows the tree's state after
            // any inserts or removals.
            foreach (IControlSelector item in _items.ControlSelectors)
                yield return item;
        }

        /// <summary>
        /// Always false; changes reach the view through the update receiver calls.
        /// </summary>
        public bool WantsRefresh() => false;
    }
}
