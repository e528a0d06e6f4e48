/*
 * Exported navigation item that nests child navigation items and sections. Through BaseExportDto
 * it also carries portlet containers and role names. The base constructor runs first, so all four
 * lists start empty.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class NavigationItemExportDto : BaseExportDto
{
    public int? Id { get; set; }
    public string UniqueIdentifier { get; set; }
    public string Title { get; set; }
    public IList<NavigationItemExportDto> NavigationItems { get; set; }
    public IList<SectionExportDto> Sections { get; set; }
    
    public NavigationItemExportDto() : base()
    {
        NavigationItems = new List<NavigationItemExportDto>();
        Sections = new List<SectionExportDto>();
    }
}
