/*
 * Declares typed reads of a named property, most of them in two overloads: one over a
 * string-to-object dictionary and one over a list of exported portlet properties.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers
{
	public interface IJsonOperations
	{
		/// <summary>
		/// Bool and string reads default their fallback parameter to false and to an empty string,
		/// while the Guid and int reads make the caller supply one.
		/// </summary>
		bool GetBoolValue(Dictionary<string, object> obj, string propertyName, bool defaultValue = false);
		bool GetBoolValue(IList<PortletPropertyExportDto> properties, string propertyName, bool defaultValue = false);

		/// <summary>
		/// Guid reads exist only in the dictionary form.
		/// </summary>
		Guid GetGuidValue(Dictionary<string, object> obj, string propertyName, Guid defaultValue);

		int GetIntValue(Dictionary<string, object> obj, string propertyName, int defaultValue);
		int GetIntValue(IList<PortletPropertyExportDto> properties, string propertyName, int defaultValue);

		/// <summary>
		/// Array and dictionary reads take no fallback parameter, so what they return for a missing
		/// property is up to the implementation.
		/// </summary>
		Dictionary<string, object>[] GetDictionaryArray(Dictionary<string, object> obj, string propertyName);
		Dictionary<string, object>[] GetDictionaryArray(IList<PortletPropertyExportDto> properties, string propertyName);

		Dictionary<string, object> GetDictionary(Dictionary<string, object> obj, string propertyName);
		Dictionary<string, object> GetDictionary(IList<PortletPropertyExportDto> properties, string propertyName);


		string GetStringValue(Dictionary<string, object> obj, string propertyName, string defaultValue = "");
		string GetStringValue(IList<PortletPropertyExportDto> properties, string propertyName, string defaultValue = "");
	}
}
