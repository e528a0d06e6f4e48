/*
 * Repeats the first four members of IPortletPropertyService with the same signatures, leaving out
 * the Modify overloads and the portlet-wide lookups.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    public interface IPortletPropertySqlServerService
    {
        Dictionary<int, string> GetByPropertyName(string code, string propertyName);

        void Set(int propertyId, string content);

        string GetByPropertyNameAndId(string code, string propertyName, int portletId);

        void CreateNew(string code, string propertyName, string content);
    }
}
