/*
 * Holds the rows for a map's static and real-time overlays as two separate row sequences.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Map;

public class MapOverlayerDto
{
    public IEnumerable<RowDto> MapStaticOverlayerDto { get; set; }
    public IEnumerable<RowDto> MapRealTimeOverlayerDto { get; set; }
}
