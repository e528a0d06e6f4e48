/*
 * Describes a portlet container: a grid size of SizeX by SizeY at Row and Col, its type, header
 * options, navigation item and portlets.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.DAL.Enums;

namespace Elberix.Flow.Client.Portal2.Dto.PortletContainer
{
    public class PortletContainerDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int OrderId { get; set; }
        public int SizeX { get; set; }
        public int SizeY { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public PortletContainerType Type { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? AutoHideHeader { get; set; }
        public string HeaderVisibility { get; set; }
        public int NavigationItemId { get; set; }

        /// <summary>
        /// Not initialized here, so it is null until assigned.
        /// </summary>
        public IList<PortletDto> Portlets { get; set; }
    }
}
