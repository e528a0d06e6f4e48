/*
 * Exposes date and time functions to flow scripts as a module bound under the variable name
 * DateTime. Register creates one shared ModuleValue wrapping a CalendarFunctions instance and adds
 * it to a scope. The CalendarFunctions constructor maps each script-visible name and signature to
 * a private method. Each script function converts its Trinket arguments through TrinketConvert,
 * works on a System.DateTime, and wraps the result as a DateTimeTrinket, NumericTrinket,
 * StringTrinket or BooleanTrinket. Date-producing and part-reading operations share the two
 * TransformDateValue overloads.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting.Modules
{
    class CalendarModule
	{
        /// <summary>
        /// Built on the first Register call and reused for every later scope, so all scopes share
        /// one function collection.
        /// </summary>
        static ModuleValue SingletonCalendarModule;
        public static string CodeName { get { return "DateTime"; } }

        /// <summary>
        /// Adds the module only when the scope has no variable named DateTime yet, so an existing
        /// variable of that name is left in place and a repeated call leaves the scope unchanged.
        /// </summary>
        public static void Register(IMutableScope scope)
        {
            if (SingletonCalendarModule == null)
                SingletonCalendarModule = new ModuleValue(new CalendarFunctions());
            if (!scope.HasVariable(CodeName))
                scope.AddVariable(CodeName, SingletonCalendarModule);
        }

        class CalendarFunctions : NativeFunctionCollection
        {
            /// <summary>
            /// The parameter names in each signature string are the keys its lambda reads from
            /// args, so renaming one requires renaming the other; every function is declared to
            /// return $simple.
            /// </summary>
            public CalendarFunctions()
            {
                Register("IsValidDate", @"(value) => $simple", args => IsValidDate(args["value"]));
                Register("CreateDate", @"(year, month, dayOfMonth) => $simple", args => CreateDate(args["year"], args["month"], args["dayOfMonth"]));
                Register("CreateDateAndTime", @"(year, month, dayOfMonth, hour, minute, second) => $simple", args => CreateDateAndTime(args["year"], args["month"], args["dayOfMonth"], args["hour"], args["minute"], args["second"]));
				Register("SetTime", @"(dateValue, hours, minutes, seconds) => $simple", args => SetTime(args["dateValue"], args["hours"], args["minutes"], args["seconds"]));

				Register("DifferenceInDays", @"(fromDate, toDate) => $simple", args => DifferenceInDays(args["fromDate"], args["toDate"]));
                Register("DifferenceInSeconds", @"(fromDate, toDate) => $simple", args => DifferenceInSeconds(args["fromDate"], args["toDate"]));
                Register("DifferenceInMilliSeconds", @"(fromDate, toDate) => $simple", args => DifferenceInMilliSeconds(args["fromDate"], args["toDate"]));

				Register("GetYear", @"(dateValue) => $simple", args => GetYear(args["dateValue"]));
				Register("GetMonth", @"(dateValue) => $simple", args => GetMonth(args["dateValue"]));
				Register("GetDayOfMonth", @"(dateValue) => $simple", args => GetDayOfMonth(args["dateValue"]));
				Register("GetHour", @"(dateValue) => $simple", args => GetHour(args["dateValue"]));
				Register("GetMinute", @"(dateValue) => $simple", args => GetMinute(args["dateValue"]));
				Register("GetSecond", @"(dateValue) => $simple", args => GetSecond(args["dateValue"]));

				Register("AddYears", @"(dateValue, years) => $simple", args => AddYears(args["dateValue"], args["years"]));
				Register("AddMonths", @"(dateValue, months) => $simple", args => AddMonths(args["dateValue"], args["months"]));
                Register("AddDays", @"(dateValue, days) => $simple", args => AddDays(args["dateValue"], args["days"]));
                Register("AddHours", @"(dateValue, hours) => $simple", args => AddHours(args["dateValue"], args["hours"]));
				Register("AddMinutes", @"(dateValue, minutes) => $simple", args => AddMinutes(args["dateValue"], args["minutes"]));
				Register("AddSeconds", @"(dateValue, seconds) => $simple", args => AddSeconds(args["dateValue"], args["seconds"]));

				Register("GetHourFromHHMMText", @"(value) => $simple", args => GetHoursFromHHMMText(args["value"]));
                Register("GetMinuteFromHHMMText", @"(value) => $simple", args => GetMinutesFromHHMMText(args["value"]));
                Register("CreateHHMMText", @"(dateValue) => $simple", args => CreateHHMMText(args["dateValue"]));
            }

            /// <summary>
            /// Accepts exactly five characters, as two digits, a separator and two digits, after
            /// turning every dot into a colon. So 08.30 and 08:30 both give 8 and 30, while 8:30
            /// fails on length. Digits are not range-checked, so 99:99 yields 99 and 99. On failure
            /// the outputs stay 0 and false is returned.
            /// </summary>
            bool TryParseHHMM(Trinket trinket, out int hours, out int minutes) 
            {
                hours = 0; minutes = 0;

                var str = TrinketConvert.ConvertToStringTrinket(trinket).Value.Replace(".", ":");
                
                if (str.Length != 5)
                    return false;

                if (!char.IsDigit(str[0]) || !char.IsDigit(str[1]) || str[2] != ':')
                    return false;

                if (!char.IsDigit(str[3]) || !char.IsDigit(str[4]))
                    return false;

                // The checks above guarantee exactly one colon and all-digit parts, so Split gives
                // two elements and int.Parse cannot fail.
                var parts = str.Split(':');
                var segments = parts.Select(int.Parse).ToArray();
                hours = segments[0];
                minutes = segments[1];
                return true;
            }

            Trinket GetHoursFromHHMMText(Trinket value) 
            {
                int hours, minutes;
                if (TryParseHHMM(value, out hours, out minutes))
                    return NumericTrinket.Create(hours);
                // Both HH:MM getters throw rather than return a default when the text fails
                // TryParseHHMM.
                throw new SyntaxException("The input value is not in the HH:MM format.");
            }

            Trinket GetMinutesFromHHMMText(Trinket value) 
            {
                int hours, minutes;
                if (TryParseHHMM(value, out hours, out minutes))
                    return NumericTrinket.Create(minutes);
                throw new SyntaxException("The input value is not in the HH:MM format.");
            }

            /// <summary>
            /// Zero-pads hour and minute, so 7:05 gives 07:05, the form TryParseHHMM accepts back;
            /// seconds are dropped.
            /// </summary>
            Trinket CreateHHMMText(Trinket dateValue)
			{
				var value = TrinketConvert.ConvertToDateTimeTrinket(dateValue).Value;
                return StringTrinket.Create(value.Hour.ToString("00") + ":" + value.Minute.ToString("00"));
            }

            /// <summary>
            /// Tests convertibility by attempting the conversion and catching any exception, so
            /// every kind of conversion failure maps to False.
            /// </summary>
            Trinket IsValidDate(Trinket value)
            {
                try
                {
                    TrinketConvert.ConvertToDateTimeTrinket(value);
                    return BooleanTrinket.True;
                }
                catch
                {
                    return BooleanTrinket.False;
                }
            }

            /// <summary>
            /// Subtracts fromDate from toDate, so the result is positive when toDate is later and
            /// keeps fractions: a toDate 36 hours after fromDate gives 1.5, and swapping the
            /// arguments gives -1.5.
            /// </summary>
            Trinket DifferenceInDays(Trinket fromDate, Trinket toDate)
            {
                var a = TrinketConvert.ConvertToDateTimeTrinket(fromDate).Value;
                var b = TrinketConvert.ConvertToDateTimeTrinket(toDate).Value;
                return NumericTrinket.Create((decimal)b.Subtract(a).TotalDays);
            }

            /// <summary>
            /// Uses the same ordering as DifferenceInDays; two dates 90 minutes apart give 5400.
            /// </summary>
            Trinket DifferenceInSeconds(Trinket fromDate, Trinket toDate)
            {
                var a = TrinketConvert.ConvertToDateTimeTrinket(fromDate).Value;
                var b = TrinketConvert.ConvertToDateTimeTrinket(toDate).Value;
                return NumericTrinket.Create((decimal)b.Subtract(a).TotalSeconds);
            }

            Trinket DifferenceInMilliSeconds(Trinket fromDate, Trinket toDate)
            {
                var a = TrinketConvert.ConvertToDateTimeTrinket(fromDate).Value;
                var b = TrinketConvert.ConvertToDateTimeTrinket(toDate).Value;
                return NumericTrinket.Create((decimal)b.Subtract(a).TotalMilliseconds);
            }

            Trinket CreateDate(Trinket year, Trinket month, Trinket dayOfMonth)
            {
                // Arguments go through ToInt, so NaN becomes 0 and fractions are cut. The DateTime
                // constructor throws for out-of-range parts such as month 13 or a year of 0.
                var d = new DateTime(ToInt(year), ToInt(month), ToInt(dayOfMonth));
                return new DateTimeTrinket(d);
            }

            Trinket CreateDateAndTime(Trinket year, Trinket month, Trinket dayOfMonth, 
                Trinket hour, Trinket minute, Trinket second)
            {
                var d = new DateTime(ToInt(year), ToInt(month), ToInt(dayOfMonth),
                    ToInt(hour), ToInt(minute), ToInt(second));
                return new DateTimeTrinket(d);
            }

            Trinket SetTime(Trinket dateValue,
                Trinket hours, Trinket minutes, Trinket seconds) 
            {
                // Keeps the calendar date and replaces the time of day; any milliseconds of the
                // input are dropped because the new DateTime is built from whole parts.
                return TransformDateValue(dateValue,
                    d => new DateTime(
                        d.Year, d.Month, d.Day,
                        ToInt(hours), ToInt(minutes), ToInt(seconds)
                    )
                );
            }

			/// <summary>
			/// A NaN number is read as 0 rather than rejected, so adding NaN days leaves the date
			/// unchanged.
			/// </summary>
			double ToDouble(Trinket t)
			{
                var n = TrinketConvert.ConvertToNumericTrinket(t);
                if (n.IsNaN)
                    return 0;
				return (double)n.Value.Value;
			}

			int ToInt(Trinket t)
			{
                var n = TrinketConvert.ConvertToNumericTrinket(t);
                if (n.IsNaN)
                    return 0;
				return (int)n.Value.Value;
			}

            Trinket AddYears(Trinket dateValue, Trinket years)
            {
				return TransformDateValue(dateValue, d => d.AddYears(ToInt(years)));
            }

            Trinket AddMonths(Trinket dateValue, Trinket days)
            {
                return TransformDateValue(dateValue, d => d.AddMonths(ToInt(days)));
            }

            Trinket AddDays(Trinket dateValue, Trinket days)
            {
                return TransformDateValue(dateValue, d => d.AddDays(ToDouble(days)));
            }

            Trinket AddHours(Trinket dateValue, Trinket hours)
            {
                return TransformDateValue(dateValue, d => d.AddHours(ToDouble(hours)));
            }

            Trinket AddMinutes(Trinket dateValue, Trinket minutes)
            {
                return TransformDateValue(dateValue, d => d.AddMinutes(ToDouble(minutes)));
            }

            Trinket AddSeconds(Trinket dateValue, Trinket seconds)
            {
                return TransformDateValue(dateValue, d => d.AddSeconds(ToDouble(seconds)));
            }

            /// <summary>
            /// The lambda returns int, so this binds to the TransformDateValue overload that yields
            /// a NumericTrinket rather than a date.
            /// </summary>
            Trinket GetYear(Trinket dateValue)
            {
				return TransformDateValue(dateValue, d => d.Year);
            }

            Trinket GetMonth(Trinket dateValue)
            {
				return TransformDateValue(dateValue, d => d.Month);
            }

            Trinket GetDayOfMonth(Trinket dateValue)
            {
				return TransformDateValue(dateValue, d => d.Day);
            }

            Trinket GetHour(Trinket dateValue)
            {
				return TransformDateValue(dateValue, d => d.Hour);
            }

            Trinket GetMinute(Trinket dateValue)
            {
				return TransformDateValue(dateValue, d => d.Minute);
            }

            Trinket GetSecond(Trinket dateValue)
            {
				return TransformDateValue(dateValue, d => d.Second);
            }

            /// <summary>
            /// Chosen for lambdas that return a DateTime; the result is wrapped as a new
            /// DateTimeTrinket.
            /// </summary>
            Trinket TransformDateValue(Trinket trinket, Func<DateTime, DateTime> transform)
            {
                var typed = TrinketConvert.ConvertToDateTimeTrinket(trinket);
                return new DateTimeTrinket(transform(typed.Value));
            }

            /// <summary>
            /// Chosen for lambdas that return an int; changing a lambda's return type switches
            /// which overload applies and so which kind of Trinket comes back.
            /// </summary>
            Trinket TransformDateValue(Trinket trinket, Func<DateTime, int> transform)
            {
                var typed = TrinketConvert.ConvertToDateTimeTrinket(trinket);
                return NumericTrinket.Create(transform(typed.Value));
            }

        }

	}
}
