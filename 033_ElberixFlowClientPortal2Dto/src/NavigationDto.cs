/*
 * Carries navigation settings along with pending tree edits: reorder entries as
 * NavigationItemOrderDto and deleted item ids as ints.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto
{
    public class NavigationDto
    {
        public string NavigationPanelMode { get; set; }
        public int LevelsInTopNavigation { get; set; }
        public string NavPanelState { get; set; }
        public bool Breadcrumbs { get; set; }
        public List<NavigationItemOrderDto> NavigationItemChanges { get; set; }
        public List<int> DeletedNavigationItems { get; set; }

        /// <summary>
        /// Starts both edit lists empty, so a request with no edits still has non-null lists.
        /// </summary>
        public NavigationDto()
        {
            NavigationItemChanges = new List<NavigationItemOrderDto>();
            DeletedNavigationItems = new List<int>();
        }
    }
}
