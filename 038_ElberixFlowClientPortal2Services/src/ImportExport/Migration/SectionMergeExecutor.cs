/*
 * Stacks the container lists of several sections vertically into one list. Each section's rows are
 * shifted down so the section starts below the lowest row used so far, and the container objects
 * are changed in place.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class SectionMergeExecutor
        : ISectionMergeExecutor
    {
        public IList<PortletContainerExportDto> Merge(IList<IList<PortletContainerExportDto>> portletContainerCollections)
        {
            IList<PortletContainerExportDto> portletContainers = new List<PortletContainerExportDto>();
            int rowOffset = 0;

            if (portletContainerCollections.Count <= 0)
            {
                return new List<PortletContainerExportDto>();
            }
            
            foreach (IList<PortletContainerExportDto> portletContainerCollection in portletContainerCollections)
            {
                foreach (PortletContainerExportDto portletContainer in portletContainerCollection)
                {
                    // Every container in a section is shifted down by the same offset, so the section's
                    // containers keep their layout.
                    portletContainer.Row += rowOffset;
                    portletContainers.Add(portletContainer);
                }

                // The next offset is the bottom edge (Row + SizeY) of this section after its
                // shift, so it already includes the earlier sections. For example, a first-section
                // container at row 0 with height 3 sets the offset to 3, and a second-section
                // container at row 2 then moves to row 5. An empty section leaves the offset
                // unchanged.
                rowOffset = portletContainerCollection.Any() ? portletContainerCollection.Max(x => x.Row + x.SizeY) : rowOffset;

            }

            return portletContainers;
        }
    }
}
