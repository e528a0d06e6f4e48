/*
 * String value trinket whose null Value reads as an empty string. Its comparison tries numeric
 * order, then date order, then string order.
 */
using System;

namespace ElbeRix.Connector.Data
{
  [Serializable]
  public class StringTrinket : SimpleTrinket
  {

    #region Properties

    public string Value { get; set; }

    #endregion

    #region Constructors

    public StringTrinket()
    {
    }

    public StringTrinket(string value)
    {
      // Only the parameterless constructor can leave Value null.
      if (value == null) { throw new ArgumentNullException("value"); }
      Value = value;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Matches only other StringTrinkets with the same Value; the base native-value equality is
    /// bypassed.
    /// </summary>
    public override bool Equals(object obj)
    {
      var other = obj as StringTrinket;
      return other != null && Value == other.Value;
    }

    public override int GetHashCode()
    {
      if (Value == null)
        return base.GetHashCode();
      return Value.GetHashCode();
    }

    public override object ToNativeType()
    {
      // Null is reported as "", the same as ToString.
      return Value ?? string.Empty;
    }

    /// <summary>
    /// Comparing "10" with "9" gives 10 &gt; 9 when NumericTrinket.TryParse accepts both, whereas
    /// plain string order would put "10" first.
    /// </summary>
    public override int CompareTo(object obj)
    {
      var lhs = ToString();
      // A null argument compares as an empty string; a non-trinket argument is compared through
      // its own ToString.
      var rhs = (obj ?? new StringTrinket()).ToString();

      // Numeric parsing is skipped when either side is empty.
      if (!string.IsNullOrEmpty(lhs) && !string.IsNullOrEmpty(rhs))
      {
        // First, see if they're both numbers
        NumericTrinket numericLhs, numericRhs;
        if (NumericTrinket.TryParse(lhs, out numericLhs) && NumericTrinket.TryParse(rhs, out numericRhs))
        {
          return numericLhs.CompareTo(numericRhs);
        }
      }

      // Now see if they're both dates
      DateTime dateTimeLhs, dateTimeRhs;
      // Empty strings fail DateTime.TryParse, so they always fall through to the string comparison
      // below.
      if (DateTime.TryParse(lhs, out dateTimeLhs) && DateTime.TryParse(rhs, out dateTimeRhs))
      {
        return dateTimeLhs.CompareTo(dateTimeRhs);
      }

      // Just treat them like string then :(
      return lhs.CompareTo(rhs);
    }

    public override string ToString()
    {
      return Value ?? string.Empty;
    }

    #endregion
  }
}
