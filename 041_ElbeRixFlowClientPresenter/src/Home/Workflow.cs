/*
 * Menu item type for a workflow entry. Its identity, paused flag and theme colour are looked up
 * from the home view querist by menu, category and item ids each time they are read.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public class Workflow : Item
    {
        public Workflow(IHomeViewQuerist source, MenuId menuId, int categoryId, int itemId) 
            : base(source, menuId, categoryId, itemId)
        {
        }

        public Guid Identity => Querist.IdentityOfWorkflow(MenuId, CategoryId, ItemId);

        public bool IsPaused => Querist.IsWorkflowPaused(MenuId, CategoryId, ItemId);

        public override string ThemeColorHexCode => 
            Querist.ThemeColorHexCodeOfWorkflow(MenuId, CategoryId, ItemId);
    }
}
