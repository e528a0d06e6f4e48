/*
 * Stores portlet properties, found by code and property name, by property id, or by portlet id.
 * The two Modify overloads differ in whether the old property name is passed. Results come back as
 * id-to-content dictionaries, pairs or lists of pairs.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    public interface IPortletPropertyService
    {
        Dictionary<int, string> GetByPropertyName(string code, string propertyName);

        void Set(int propertyId, string content);

        string GetByPropertyNameAndId(string code, string propertyName, int portletId);

        void CreateNew(string code, string propertyName, string content);

        void Modify(int portletId, string propertyName, string newPropertyName, string content);

        void Modify(int portletId, string newPropertyName, string content);

        KeyValuePair<int, string> GetValueByPortletIdAndPropertyName(int portletId, string propertyName);

        List<KeyValuePair<int, string>> GetPortletsConfigurations(string code);
    }
}
