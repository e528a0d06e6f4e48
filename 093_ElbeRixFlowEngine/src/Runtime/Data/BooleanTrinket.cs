/*
 * Boolean value trinket backed by two shared instances, True and False. The constructor is
 * private, and Get and Unpack return these instances, so there is one object per value. Equality
 * and hashing go by Value. CompareTo accepts another BooleanTrinket, a bool, or anything whose
 * string form TryParse accepts, and otherwise falls back to the base comparison. Packing writes
 * "1" or "0".
 */
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public sealed class BooleanTrinket : SimpleTrinket, ICanBePacked
    {
        public override T Accept<T>(ITrinketVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public static BooleanTrinket True => trueTrinket;
        public static BooleanTrinket False => falseTrinket;

        public static BooleanTrinket Get(bool value)
        {
            return value ? True : False;
        }

        private BooleanTrinket(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }

        public override object ToNativeType()
        {
            return Value;
        }

        public override bool TryParseDateTime(out DateTimeTrinket dateTime)
        {
            dateTime = null;
            return false;
        }

        public override bool TryParseNumber(out NumericTrinket numeric)
        {
            numeric = null;
            return false;
        }

        public override bool Equals(object obj)
        {
            return (obj is BooleanTrinket ot) && Value == ot.Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override void WriteValue(JsonWriterWrapper writer)
        {
            writer.WriteValue(Value);
        }

        public override int CompareTo(object obj)
        {
            if (obj is BooleanTrinket)
            {
                // Boolean ordering puts false before true, so True compared with False gives a
                // positive result.
                return Value.CompareTo(((BooleanTrinket)obj).Value);
            }

            if (obj is bool)
            {
                return Value.CompareTo((bool)obj);
            }

            // A null argument is parsed as "False", so True.CompareTo(null) compares true with
            // false and returns a positive value.
            if (!TryParse(obj == null ? false.ToString() : obj.ToString(), out BooleanTrinket result))
            {
                return base.CompareTo(obj);
            }

            return CompareTo(result);
        }

        public static bool TryParse(string str, out BooleanTrinket result)
        {
            result = null;

            // A null or empty string counts as a successful parse to False, not as a failure.
            if (string.IsNullOrEmpty(str))
            {
                result = False;
                return true;
            }

            if (bool.TryParse(str, out bool boolResult))
            {
                result = Get(boolResult);
            }
            else if (decimal.TryParse(str, out decimal numberResult))
            {
                result = Get(numberResult != 0.0M);
            }

            // The result stays null only when neither parse succeeds, for example with "yes", and
            // the method then returns false.
            return result != null;
        }

        public override string ToString()
        {
            return Value ? bool.TrueString : bool.FalseString;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSimpleTrinket { Value = (PackedString)(Value ? "1" : "0") };
        }

        public static BooleanTrinket Unpack(PackedSimpleTrinket packed, PackingContext packingContext)
        {
            // Only "0" unpacks to False; any other packed value yields True.
            if ((string)packed.Value == "0")
            {
                return False;
            }

            return True;
        }

        /// <summary>
        /// These static initializers run before True or False is read, so those properties return
        /// these two instances.
        /// </summary>
        private static BooleanTrinket trueTrinket = new BooleanTrinket(true);
        private static BooleanTrinket falseTrinket = new BooleanTrinket(false);
    }
}
