/*
 * Wraps a nullable decimal in which null means NaN. It provides trimmed text output, lenient
 * parsing, ordering against numbers and other values, and packing to an invariant-culture string
 * in which the empty string stands for NaN.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NumericTrinket : SimpleTrinket, ICanBePacked {
        public static NumericTrinket NotANumber() {
            return new NumericTrinket(null);
        }

        public NumericTrinket(Decimal? value) {
            Value = value;
        }

        public Decimal? Value { get; private set; }

        public bool IsNaN {
            get { return Value == null; }
        }

        public Decimal DecimalValue {
            get {
                if (Value != null) return Value.Value;
                // Callers must check IsNaN first, because reading this on NaN throws.
                throw new ProgrammerSanityException("Numeric trinket is Not a Number.");
            }
        }

        public override object ToNativeType() {
            return Value;
        }

        public override int CompareTo(Object obj) {
            // NaN ranks equal to another NaN or to an empty StringTrinket, and below anything
            // else.
            if (IsNaN) {
                if (obj is StringTrinket && (obj as StringTrinket).Value == "") return 0;
                if (obj is NumericTrinket && (obj as NumericTrinket).IsNaN) return 0;
                return -1;
            }
            var currentValue = Value.Value;
            if (obj is NumericTrinket) {
                var other = obj as NumericTrinket;
                // A NaN on the right ranks below any real number, which matches the -1 returned
                // above when NaN is on the left.
                if (other.IsNaN) return 1;
                return currentValue.CompareTo(other.Value.Value);
            }
            if (obj is decimal) return currentValue.CompareTo((decimal) obj);
            NumericTrinket t;
            // Any other object is compared through its text, and null counts as 0, so 5 compared
            // with null compares 5 with 0 and gives 1. Text that parses as empty becomes NaN and
            // ranks below this value; text that fails to parse goes to the base comparison.
            if (TryParse((obj ?? new NumericTrinket(0)).ToString(), out t)) return CompareTo(t);
            return base.CompareTo(obj);
        }

        public override bool Equals(object obj) {
            var other = obj as NumericTrinket;
            // Two NaN values are equal here, and CompareTo also ranks them equal.
            return other != null && Value == other.Value;
        }

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override string ToString() {
            if (IsNaN) return "NaN";
            var s = Value.Value.ToString(CultureInfo.CurrentCulture);
            // Uses the current culture's separator. Whole numbers come back unchanged; otherwise
            // trailing zeros and then the separator are trimmed, so 12.500 gives "12.5" and 3.00
            // gives "3".
            if (!s.Contains(".") && !s.Contains(",")) return s;
            return s.TrimEnd('0').Trim(',', '.');
        }

        public static bool TryParse(String str, out NumericTrinket result) {
            result = null;
            // Null or empty text counts as a successful parse to NaN, not as a failure.
            if (String.IsNullOrEmpty(str)) {
                result = new NumericTrinket(null);
            } else {
                decimal d;
                // Commas are turned into points before the invariant-culture parse, so "1,5" is
                // handled as "1.5".
                if (ParseAssistant.AssistantTryParse(str.Replace(',', '.'), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out d)) {
                    result = new NumericTrinket(d);
                }
            }
            // True when a result was set, either NaN for empty input or a parsed value.
            return !(result == null);
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public NumericTrinket(PackedSimpleTrinket packed, PackingContext packingContext) : this(packed.Value == "" ? (Decimal?) null : Decimal.Parse(packed.Value, CultureInfo.InvariantCulture)) {
        }

        public PackingContainer Pack(PackingContext packingContext) {
            // The invariant culture keeps the packed text independent of the machine's locale,
            // which the constructor above relies on when parsing it back.
            return new PackedSimpleTrinket {Value = IsNaN ? "" : DecimalValue.ToString(CultureInfo.InvariantCulture)};
        }
    }
}
