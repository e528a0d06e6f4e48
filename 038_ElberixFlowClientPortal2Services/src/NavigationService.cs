/*
 * Applies a submitted navigation configuration in one pass: first each order change, then each
 * deletion through the navigation item service, and last four portal settings. The settings are
 * written through the property service under fixed keys, with the Breadcrumbs and
 * LevelsInTopNavigation values stored as their string forms.
 */
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services
{
    public class NavigationService : INavigationService
    {
        private readonly IPortalPropertyService portalPropertyService;
        private readonly INavigationItemOrderService navigationItemOrderService;
        private readonly IPersonalizedNavigationItemService navigationItemService;

        public NavigationService(
            IPortalPropertyService portalPropertyService, 
            INavigationItemOrderService navigationItemOrderService, 
            IPersonalizedNavigationItemService navigationItemService)
        {
            this.portalPropertyService = portalPropertyService ?? throw new System.ArgumentNullException(nameof(portalPropertyService));
            this.navigationItemOrderService = navigationItemOrderService ?? throw new System.ArgumentNullException(nameof(navigationItemOrderService));
            this.navigationItemService = navigationItemService ?? throw new System.ArgumentNullException(nameof(navigationItemService));
        }
        
        public void ConfigureNavigation(NavigationDto navigationDto)
        {
            // Changes are applied before deletions, so an entry that is both moved and deleted is
            // moved first and then removed with its subtree.
            foreach(var navigationItemChange in navigationDto.NavigationItemChanges)
            {
                this.navigationItemOrderService.Apply(navigationItemChange);
            }

            foreach(var deletedNavigationItem in navigationDto.DeletedNavigationItems)
            {
                this.navigationItemService.Delete(deletedNavigationItem);
            }

            // Each key must already exist exactly once in the property store, because
            // UpdateSetting looks it up with Single.
            this.portalPropertyService.UpdateSetting("NavigationPanelMode", navigationDto.NavigationPanelMode);
            this.portalPropertyService.UpdateSetting("NavPanelState", navigationDto.NavPanelState);
            this.portalPropertyService.UpdateSetting("Breadcrumbs", navigationDto.Breadcrumbs.ToString());
            this.portalPropertyService.UpdateSetting("LevelsInTopNavigation", navigationDto.LevelsInTopNavigation.ToString());
        }
    }
}
