/*
 * Converts an exported filter portlet into a filter configuration that holds a single filter
 * group. GetFilterGroups walks the "mappers" array and builds one FilterMapper per entry, taking
 * the operator from GetFilterOperator and the list-of-value id from HandleFilterLov. It then
 * orders the filters by the entries of "groupHeaders" and places ungrouped filters last.
 * HandleFilterLov registers each matching list of value from the exported "Lov" content with the
 * shared list-of-value mapper, under the portlet's internal name. Unsupported operators and an
 * empty result are logged as errors, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Filter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Filter;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers;

public class FilterPortletMigrationMapper : PortletMigrationMapperBase<FilterConfiguration>
{
    private readonly IMigrationLogger logger;

    public FilterPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
    {
        logger = migrationLogger;
    }

    protected override void MapPortletData(IList<ContentExportDto> contents, Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, FilterConfiguration configuration, ExportDto<Portal.Dto.ImportExport.PortletExportDto> dataToMap)
    {
        mappedPortlet.PortletType = "Filter";
        configuration.Groups = GetFilterGroups(dataToMap.Data.Properties, contents);

        // GetFilterGroups returns exactly one group, so in effect this reports that no filter was
        // mapped.
        if (configuration.Groups.Count <= 0 || configuration.Groups[0].Filters.Count <= 0)
        {
            LogError("Filter has no conditions");
        }
    }


    public List<FilterGroup> GetFilterGroups(IList<PortletPropertyExportDto> properties, IList<ContentExportDto> contents)
    {
        var defaultGroup = new FilterGroup();
        var filters = new List<FilterMapper>();
        var groupHeaders = GetDictionaryArray(properties, "groupHeaders");
        foreach (var mapper in GetDictionaryArray(properties, "mappers"))
        {

            var lovId = HandleFilterLov(contents, mapper);
            var opparator = GetFilterOperator(mapper);
            var filter = new FilterMapper
            {
                Name = GetStringValue(mapper, "DisplayName", ""),
                InputType = GetColumDataType(mapper, "Editor"),
                Precision = GetIntValue(mapper, "length", 0),
                Group = GetStringValue(mapper, "Group", ""),
                Parameter = GetStringValue(mapper, "DatabaseColumn", ""),
                LovId = lovId,
                Operator = opparator
            };
            // When the editor is "Lov" but no matching list of value was found in the exported
            // content, the filter falls back to a text input instead of keeping an empty list id.
            if (filter.InputType == "Lov" && lovId == Guid.Empty)
            {
                filter.InputType = "Text";
            }
            filters.Add(filter);
        }

        // A single error is logged however many filters lack an operator, and those filters are
        // still kept with a null operator.
        if (filters.Any(x => string.IsNullOrEmpty(x.Operator)))
        {
            LogError(
                "Filter operator is not supported. Please try one of these: Equals, Not equals, Is greater than, Is less than, Contains, Is empty, Is not empty");
        }

        // The order comes from the headers: filters are added header by header, then the ungrouped
        // ones. A filter whose Group matches no header name is not added, and a header name listed
        // twice adds its filters twice.
        var filtersWithoutGroup = filters.Where(x => string.IsNullOrEmpty(x.Group)).ToList();

        foreach (var groupHeader in groupHeaders)
        {
            string name = GetStringValue(groupHeader, "GroupName", "");
            var groupFilters = filters.Where((x) => x.Group == name);
            defaultGroup.Filters.AddRange(groupFilters);
        }

        defaultGroup.Filters.AddRange(filtersWithoutGroup);

        return new List<FilterGroup>() { defaultGroup };
    }

    /// <summary>
    /// The Editor value selects which operator enum applies, and the operator's "Value" string must
    /// name a member of that enum exactly. The result is the member's integer as a string, or null
    /// for an unknown name or an unknown editor.
    /// </summary>
    public string GetFilterOperator(Dictionary<string, object> mapper)
    {
        var editor = GetStringValue(mapper, "Editor", "");
        var oparator = GetDictionary(mapper, "Operator");
        var operaterValue = GetStringValue(oparator, "Value", "");

        switch (editor)
        {
            case "Text":
                // Enum.IsDefined with a string compares names case-sensitively, so a Value that
                // differs only in letter case is treated as unsupported.
                if (Enum.IsDefined(typeof(StringOperators), operaterValue))
                {
                    int operatorId = (int)Enum.Parse(typeof(StringOperators), operaterValue);

                    return operatorId.ToString();
                }

                return null;
            // Checkbox and Lov editors share one operator set, and the date, time and number
            // editors below share another.
            case "Checkbox":
            case "Lov":

                if (Enum.IsDefined(typeof(LovOrCheckoxOperators), operaterValue))
                {
                    int operatorId = (int)Enum.Parse(typeof(LovOrCheckoxOperators), operaterValue);

                    return operatorId.ToString();
                }

                return null;

            case "Date":
            case "Time":
            case "DateTime":
            case "Numeric":
            case "Decimal":

                if (Enum.IsDefined(typeof(DateOrNumberOperators), operaterValue))
                {
                    int operatorId = (int)Enum.Parse(typeof(DateOrNumberOperators), operaterValue);

                    return operatorId.ToString();
                }

                return null;
            default:
                return null;
        }
    }

    private Guid HandleFilterLov(IList<ContentExportDto> contents, dynamic mapper)
    {
        // SingleOrDefault throws InvalidOperationException if the exported contents hold more than
        // one item of type "Lov". The same applies below if two lists share a code.
        var lovContent = contents.SingleOrDefault(x => x.ContentType == "Lov");

        if (!string.IsNullOrEmpty(lovContent?.ContentData))
        {
            // The list-of-value content is deserialized again on every call, that is once per
            // filter entry.
            var lovs = converter.DeserializeObject<List<LovExportDto>>(lovContent.ContentData);

            var lov = lovs.SingleOrDefault(x => x.Code == GetStringValue(mapper, "Lov"));

            if (lov is not null)
            {
                // The id returned by the list-of-value mapper becomes the filter's LovId.
                return listOfValueMigrationMapper.AddMapper(lov, PortletInternalName);
            }
            else
            {
                return Guid.Empty;
            }
        }

        return Guid.Empty;
    }
}

/// <summary>
/// Adds the group name read from the export, which GetFilterGroups uses to order filters under
/// their group headers.
/// </summary>
public class FilterMapper : Filter
{
    public string Group { get; set; }
}
