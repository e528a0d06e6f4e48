/*
 * Decimal-valued trinket in which a null value means not-a-number (NaN). Create hands out shared
 * objects for NaN and for the integers -10 through 199, and builds new ones for other values.
 * Parsing accepts a comma or a dot as the decimal separator and maps empty text to NaN. Text
 * output trims trailing zeros, and packing writes invariant text, with NaN written as empty text.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ElbeRix.Framework;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using System.Globalization;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NotANumberException : Exception {
        public NotANumberException() : base("Not a number.") {
        }
    }

    public sealed class NumericTrinket : SimpleTrinket, ICanBePacked {
        /// <summary>
        /// Shared NaN object. The public constructor can still build other NaN objects, which
        /// Equals treats as the same, because it compares values.
        /// </summary>
        private static readonly NumericTrinket NotANumberValue = new NumericTrinket(null);

        /// <summary>
        /// Range(-10, 210) yields -10 through 199. Decimal keys compare by value, so Create(5.0m)
        /// returns the cached 5, whose Value prints as "5".
        /// </summary>
        private static readonly Dictionary<decimal, NumericTrinket> _dict =
            Enumerable.Range(-10, 210)
                .ToDictionary(n => (decimal)n, n => new NumericTrinket(n));

        public static NumericTrinket NotANumber() {
            return NotANumberValue;
        }

        public static NumericTrinket Create(decimal? value) {
            if (!value.HasValue) {
                return NotANumberValue;
            }
            NumericTrinket cached;
            if (_dict.TryGetValue(value.Value, out cached)) {
                return cached;
            }
            return new NumericTrinket(value);
        }


        public NumericTrinket(decimal? value) {
            Value = value;
        }

        public decimal? Value { get; }
        public bool IsNaN => !Value.HasValue;
        public decimal DecimalValue {
            get {
                if (Value.HasValue) {
                    return Value.Value;
                }
                // Callers must rule out NaN before using this property.
                throw new ProgrammerSanityException("Numeric trinket is Not a Number.");
            }
        }

        /// <summary>
        /// For NaN, null % 1 is null and null == 0 is false, so the result is false. For 2.5 the
        /// remainder is 0.5, which also gives false.
        /// </summary>
        public bool CouldBeInteger => (Value % 1) == 0;

        public override object ToNativeType() {
            return Value;
        }

        public override int CompareTo(object obj) {
            // Not-a-number ranks equal to another not-a-number or an empty string and below everything else.
            if (IsNaN) {
                if ((obj as NumericTrinket)?.IsNaN == true) return 0;
                var str = obj as StringTrinket;
                if (str != null && str.Value == "") return 0;
                return -1;
            }

            var thisVal = Value.Value;
            var other = obj as NumericTrinket;
            if (other != null) {
                return other.IsNaN
                    ? +1
                    : thisVal.CompareTo(other.Value.Value);
            }
            // A boxed decimal is compared directly, with no parsing.
            if (obj is decimal) {
                var otherDec = (decimal)obj;
                return thisVal.CompareTo(otherDec);
            }
            var otherString = obj as StringTrinket;
            // A real number ranks above empty or null string text.
            if (otherString != null && string.IsNullOrEmpty(otherString.Value)) return 1;

            NumericTrinket otherT;
            // Other values are compared by parsing their text and comparing the number as above;
            // null is treated as zero, empty text ranks below, and text that fails to parse goes
            // to the base comparison.
            return TryParse((obj ?? Create(0)).ToString(), out otherT)
                ? CompareTo(otherT)
                : base.CompareTo(obj);
        }

        public override bool TryParseDateTime(out DateTimeTrinket dateTime) {
            dateTime = null;
            return false;
        }

        public override bool TryParseNumber(out NumericTrinket numeric) {
            numeric = this;
            return true;
        }

        public override bool Equals(object obj) {
            var otherNumTrinket = obj as NumericTrinket;
            return otherNumTrinket != null && (Value == otherNumTrinket.Value);
        }

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override void WriteValue(JsonWriterWrapper writer) {
            writer.WriteValue(Value);
        }

        public override string ToString() {
            if (IsNaN) {
                return "NaN";
            }
            var str = Value.Value.ToString(CultureInfo.CurrentCulture);
            // With no separator in the text, there are no trailing zeros to strip.
            if (!str.Contains(".") && !str.Contains(","))
                return str;
            // Trailing zeros go first, then a dangling separator: "2.50" becomes "2.5", and "3.00"
            // becomes "3." and then "3".
            str = str.TrimEnd('0');
            return str.Trim(',', '.');
        }

        public static bool TryParse(string str, out NumericTrinket result) {
            result = null;
            // Empty or null text counts as a successful parse that yields NaN.
            if (string.IsNullOrEmpty(str)) {
                result = Create(null);
                return true;
            }
            if (CultureInfo.CurrentCulture.NumberFormat.NegativeSign !=
                CultureInfo.InvariantCulture.NumberFormat.NegativeSign) {
                // Swapping in the invariant minus sign lets the invariant-culture parse below read
                // negatives written in the current culture.
                str = str.Replace(CultureInfo.CurrentCulture.NumberFormat.NegativeSign,
                    CultureInfo.InvariantCulture.NumberFormat.NegativeSign);
            }
            decimal read;
            // Every comma becomes a dot first, so "-3,25" parses as -3.25. NumberStyles.Float also
            // takes exponents, so "1e3" gives 1000.
            if (decimal.TryParse(str.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out read)) {
                result = Create(read);
                return true;
            }
            return false;
        }

        public override T Accept<T>(ITrinketVisitor<T> visitor) {
            return visitor.Visit(this);
        }

        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedSimpleTrinket {
                Value = IsNaN ? "" : DecimalValue.ToString(CultureInfo.InvariantCulture),
            };
        }
    }
}
