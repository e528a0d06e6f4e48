/*
 * Carries an item Id plus nested children of the same type, so an export selection forms a tree.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport
{
    public class NavigationItemExportInput
    {
        public Int32 Id { get; set; }

        public List<NavigationItemExportInput> Children { get; set; }

        public NavigationItemExportInput()
        {
            // Starts empty rather than null, so a leaf item needs no list set.
            Children = new List<NavigationItemExportInput>();
        }
    }
}
