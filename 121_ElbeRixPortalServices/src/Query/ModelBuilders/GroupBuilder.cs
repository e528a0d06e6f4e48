/*
 * Groups a flat list of rows by the value each row holds in one column, returning one GroupDto per
 * distinct value with the rows that carry it. Values are compared by their ToString text, so the
 * number 1 and the string "1" fall into the same group.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.ModelBuilders;


namespace ElbeRix.Portal.Services.Query.ModelBuilders
{
    public static class GroupBuilder
    {

        public static List<GroupDto> Build(string groupCode, List<HeaderDto> header, List<RowDto> rows )
        {

            // Quotes are stripped only for the row lookup, while GroupCode on each result keeps
            // the caller's text: "REGION" in quotes reads column REGION but is reported with its
            // quotes.
            string newGroupCode = groupCode.Replace("\"", "");
            var dict = new Dictionary<string,List<RowDto>>();
            foreach (RowDto row in rows)
            {
                if (dict.ContainsKey(row[newGroupCode].ToString()))
                {
                    dict[(row[newGroupCode].ToString())].Add(row);
                }
                else
                {
                    List<RowDto> node = new List<RowDto>() { row };
                    dict.Add(row[newGroupCode].ToString(), node);
                }
            }

            return dict.Select(group => new GroupDto()
            {
                GroupCode = groupCode,
                GroupValue = group.Key,
                Rows = group.Value
            }).ToList();
     
        }
    }
}
