/*
 * Wraps a bool as a simple trinket that compares against other boolean trinkets, raw bools, or any
 * object whose text parses as a boolean or number. Equality and hashing use only Value.
 */
using System;

namespace ElbeRix.Connector.Data
{
    /// <summary>
    /// Represents a true or false value.
    /// </summary>
    [Serializable]
    public class BooleanTrinket : SimpleTrinket
    {
        public bool Value { get; set; }

        public BooleanTrinket()
        {
        }

        public BooleanTrinket(bool value)
        {
            Value = value;
        }

        public override object ToNativeType()
        {
            return Value;
        }

        public override bool Equals(object obj)
        {
            var trinket = obj as BooleanTrinket;

            return (trinket != null &&
                Value == trinket.Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override int CompareTo(object obj)
        {
            if (obj is BooleanTrinket)
            {
                return Value.CompareTo((obj as BooleanTrinket).Value);
            }
            else if (obj is bool)
            {
                return Value.CompareTo((bool)obj);
            }
            else
            {
                // Other objects are compared through their text: null becomes "False", and a
                // NumericTrinket holding 2 gives "2", which parses as true, so a false trinket
                // sorts below it.
                BooleanTrinket result;

                //Try parse other object as Boolean
                if (!TryParse((obj ?? false).ToString(), out result))
                {
                    return base.CompareTo(obj);
                }

                return CompareTo(result);
            }
        }

        public static bool TryParse(string str, out BooleanTrinket result)
        {
            result = null;

            // Null or empty text counts as success and yields a default trinket holding false.
            if (string.IsNullOrEmpty(str))
            {
                result = new BooleanTrinket();
            }
            else
            {
                bool value;

                if (bool.TryParse(str, out value))
                {
                    result = new BooleanTrinket(value);
                }
                else
                {
                    // Numeric text falls back to nonzero-means-true under the current culture: "0"
                    // gives false, "-3" gives true.
                    decimal dValue;

                    if (decimal.TryParse(str, out dValue))
                    {
                        result = new BooleanTrinket(dValue != 0);
                    }
                }
            }

            // Only text that is neither a boolean nor a decimal leaves result null and returns
            // false.
            return result != null;
        }

        public override string ToString()
        {
            return Value ? true.ToString() : false.ToString();
        }
    }
}
