/*
 * Reads and writes known entries of a server object's ApplicationMetaData string dictionary.
 * Getters go through GetApplicationMetaDataOrDefault, which returns the given default when the
 * object, the dictionary or the key is missing. Setters do nothing when there is no dictionary.
 * Typed getters parse the stored string, and multilanguage getters wrap it with FromSimpleString.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Framework.Predefined;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using ParseAssistant = System.ParseAssistant;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
	using System.Globalization;

	public static class SharedFlowServerObjectMetaDataExtensions
	{
		public static string GetDefaultApplicationShortName( this SharedFlowServerObjectMetaData metaData )
		{
			var acronym = metaData?.Name.Acronym();
			// A null metaData gives a null acronym, so the result falls back to "APP".
			return string.IsNullOrEmpty( acronym ) ? "APP" : acronym.ToUpper();
		}

		public static void ReplaceColorWithColorIndex( this SharedFlowServerObjectMetaData metaData )
		{
			if( metaData?.ApplicationMetaData == null ) return;

			// If a positive index is already stored, it wins and any legacy BackgroundColor entry
			// is left untouched.
			if( metaData.ApplicationMetaData.ContainsKey( "BackgroundColorIndex" ) )
			{
				int index;
				ParseAssistant.AssistantTryParse( metaData.ApplicationMetaData["BackgroundColorIndex"], out index );
				if( index > 0 ) return;
			}

			var color = metaData.ApplicationMetaData.ContainsKey( "BackgroundColor" ) ? ( metaData.ApplicationMetaData["BackgroundColor"] ?? string.Empty ) : string.Empty;
			// A colour not found in Constant.ColorHexCodes gives -1, which Math.Max clamps to
			// index 0. BackgroundColor is then removed in either case.
			var idx = Constant.ColorHexCodes.IndexOf( color );
			metaData.ApplicationMetaData["BackgroundColorIndex"] = Math.Max( idx, 0 ).ToString();
			metaData.ApplicationMetaData.Remove( "BackgroundColor" );
		}

		public static SharedMultilanguageString GetTitleOrNull( this SharedFlowServerObjectMetaData metaData )
		{
			return metaData.GetMultilanguageStringApplicationMetaData( "ApplicationName" );
		}

		public static SharedMultilanguageString GetDescriptionOrNull( this SharedFlowServerObjectMetaData metaData )
		{
			return metaData.GetMultilanguageStringApplicationMetaData( "ApplicationShortDescription" );
		}

		public static string GetApplicationShortNameOrNull( this SharedFlowServerObjectMetaData metaData )
		{
			return metaData.GetApplicationMetaDataOrDefault( "ApplicationShortName", null );
		}

		public static void SetApplicationShortName( this SharedFlowServerObjectMetaData metaData, string value )
		{
			metaData.SetStringApplicationMetaData( "ApplicationShortName", value );
		}

		public static string GetProcessIdTemplateOrNull( this SharedFlowServerObjectMetaData metaData )
		{
			return metaData.GetApplicationMetaDataOrDefault( "ProcessIdTemplate", null );
		}

		public static void SetProcessIdTemplate( this SharedFlowServerObjectMetaData metaData, string value )
		{
			metaData.SetStringApplicationMetaData( "ProcessIdTemplate", value );
		}

		public static string GetIconOrStringEmpty( this SharedFlowServerObjectMetaData metaData )
		{
			return metaData.GetApplicationMetaDataOrDefault( "IconStringName", string.Empty );
		}

		public static double GetOfflineUpdateInterval( this SharedFlowServerObjectMetaData metaData )
		{
            var value = metaData.GetApplicationMetaDataOrDefault( "OfflineUpdateInterval", "0" );
		    // The value is parsed with the invariant culture, so "2.5" reads as 2.5 on any locale.
		    // A missing entry reads as 0.
		    return double.Parse( value, CultureInfo.InvariantCulture );
		}

		public static bool GetShouldParticipateInMonitoring( this SharedFlowServerObjectMetaData metaData )
		{
			var value = metaData.GetApplicationMetaDataOrDefault( "ParticipateInMonitoring", "false" );
		    // bool.Parse accepts "true" or "false" in any letter case and throws on other text. A
		    // missing key means false.
		    return bool.Parse( value );
		}

		public static int GetBackgroundColorIndex( this SharedFlowServerObjectMetaData metaData )
		{
			var value = metaData.GetApplicationMetaDataOrDefault( "BackgroundColorIndex", "0" );
		    // A missing key reads as index 0, the same fallback that ReplaceColorWithColorIndex
		    // stores.
		    return int.Parse( value, CultureInfo.InvariantCulture );
		}

		public static void SetApplicationCreatedBy( this SharedFlowServerObjectMetaData metaData, string creator )
		{
			if( metaData?.ApplicationMetaData == null ) return;
			metaData.ApplicationMetaData["CreatedBy"] = creator;
		}

		public static void SetApplicationCreatedDate( this SharedFlowServerObjectMetaData metaData )
		{
			if( metaData?.ApplicationMetaData == null ) return;
			// Stores only the date, as day, abbreviated month name and four-digit year in the
			// current culture.
			metaData.ApplicationMetaData["CreatedDate"] = DateTime.Today.ToString( "d MMM yyyy" );
		}

		private static SharedMultilanguageString GetMultilanguageStringApplicationMetaData( this SharedFlowServerObjectMetaData metaData, string appMetaDataKey )
		{
			var title = metaData.GetApplicationMetaDataOrDefault( appMetaDataKey, null );
			// An absent key stays null, so the OrNull getters can report that the entry is
			// missing.
			return title == null ? null : SharedMultilanguageStringExtensions.FromSimpleString( title );
		}

		private static string GetApplicationMetaDataOrDefault( this SharedFlowServerObjectMetaData metaData, string appMetaDataKey, string defaultValue )
		{
			if( metaData?.ApplicationMetaData == null ) return defaultValue;
			return metaData.ApplicationMetaData.ContainsKey( appMetaDataKey ) ? metaData.ApplicationMetaData[appMetaDataKey] : defaultValue;
		}

		private static void SetStringApplicationMetaData( this SharedFlowServerObjectMetaData metaData, string appMetaDataKey, string appMetaDataValue )
		{
			if( metaData?.ApplicationMetaData == null ) return;
			metaData.ApplicationMetaData[appMetaDataKey] = appMetaDataValue;
		}
	}
}
