/*
 * Hands calendar item JSON conversion entirely to CalendarItem. FromJson awaits
 * CalendarItem.Create on the reader, and ToJson casts the object and awaits its WriteToJson. The
 * version number and the short property names are public constants, so code outside this converter
 * can refer to the same keys.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
	public class CalendarItemTypeConverter : IJsonTypeConverter
	{
		public const int VERSION = 1;
		public const string UNDERLINING_EXPRESSION_NAME = "ue";
		public const string STARRING_EXPRESSION_NAME = "se";
		public const string BLOCKED_DAYS_EXPRESSION_NAME = "be";
		public const string READ_ONLY_DAYS_EXPRESSION_NAME = "re";
		public const string SPECIAL_TRINKETS_NAME = "sp";
		public const string START_DATE_NAME = "sd";
		public const string END_DATE_NAME = "e";
		public const string SELECTED_DATE_NAME = "s";
		public const string LARGE_TEXT_TEMPLATE_NAME = "lt";
		public const string SMALL_TEXT_TEMPLATE_NAME = "st";
		public const string BLURBS_NAME = "b";
		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			return await CalendarItem.Create(reader, context);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			// A value that is not a CalendarItem throws InvalidCastException at this cast.
			await ((CalendarItem)canBeParsed).WriteToJson(writer, context);
		}
	}
}
