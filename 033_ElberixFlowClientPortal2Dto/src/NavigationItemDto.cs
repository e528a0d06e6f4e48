/*
 * One node of a recursive navigation tree, with child nodes in NavigationItems and allowed roles
 * in FlowRoles.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto
{
    public class NavigationItemDto
    {
        public int Id { get; set; }
        public string UniqueIdentifier { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int OrderId { get; set; }
        public IList<string> FlowRoles { get; set; }

        public IList<NavigationItemDto> NavigationItems { get; set; }

        /// <summary>
        /// Level and HasChildren are stored values, not derived from NavigationItems.
        /// </summary>
        public int Level { get; set; }
        public bool HasChildren { get; set; }

        /// <summary>
        /// Both lists start empty, never null.
        /// </summary>
        public NavigationItemDto()
        {
            NavigationItems = new List<NavigationItemDto>();
            FlowRoles = new List<string>();
        }
    }
}
