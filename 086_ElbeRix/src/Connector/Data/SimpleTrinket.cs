/*
 * Simple trinkets are the base for single scalar values; it maps .NET values onto them and
 * compares them by their native values.
 */
using System;

namespace ElbeRix.Connector.Data
{
  [Serializable]
  public abstract class SimpleTrinket : Trinket
  {
    #region Methods

    public override abstract object ToNativeType();

    /// <summary>
    /// This list is narrower than what ConvertToTrinket accepts: long, short and Guid return false
    /// here but still convert there.
    /// </summary>
    public static bool IsKnownSimpleType(Type dotNetType)
    {
      return dotNetType == typeof(string) ||
        dotNetType == typeof(double) ||
        dotNetType == typeof(decimal) ||
        dotNetType == typeof(float) ||
        dotNetType == typeof(int) ||
        dotNetType == typeof(bool) ||
        dotNetType == typeof(DateTime);
    }

    /// <summary>
    /// Convert from a simple .NET value to an equivalent trinket.
    /// </summary>
    public static SimpleTrinket ConvertToTrinket(object dotNetValueObject)
    {
      // A NaN double is kept out of this branch and reaches the check below instead; for example,
      // an int 5 becomes a NumericTrinket holding 5m.
      if (dotNetValueObject is Decimal ||
          dotNetValueObject is long ||
          dotNetValueObject is short ||
          dotNetValueObject is float ||
          dotNetValueObject is int ||
          dotNetValueObject is long ||
          (dotNetValueObject is double && !double.IsNaN((double)dotNetValueObject)))
      {
        return new NumericTrinket { Value = Convert.ToDecimal(dotNetValueObject) };
      }

      // A Guid becomes its default string form, not a distinct trinket type.
      if (dotNetValueObject is Guid)
      {
        return new StringTrinket { Value = dotNetValueObject.ToString() };
      }

      if (dotNetValueObject is string)
      {
        return new StringTrinket { Value = (string)dotNetValueObject };
      }

      if (dotNetValueObject is bool)
      {
        return new BooleanTrinket { Value = (bool)dotNetValueObject };
      }
      if (dotNetValueObject is DateTime)
      {
        return new DateTimeTrinket { Value = (DateTime)dotNetValueObject };
      }

      else if (dotNetValueObject is DBNull || dotNetValueObject == null)
      {
        // Null and DBNull both map to an empty string trinket, so a missing database value cannot
        // be told apart from "" afterwards.
        return new StringTrinket { Value = string.Empty };
      }

      // Only NaN doubles get here, because the numeric branch above excluded them.
      if (dotNetValueObject is double && double.IsNaN((double)dotNetValueObject))
      {
        throw new SimpleValueIsNaNException();
      }

      // Any other type, such as byte or DateTimeOffset, is rejected here.
      throw new ArgumentException(string.Format("Unknown simple type '{0}'.", dotNetValueObject.GetType().Name));
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Equality is decided on the native values through ToNativeType, so subclasses only need to
    /// supply that method.
    /// </summary>
    public override bool Equals(object obj)
    {
      var otherTrinket = obj as SimpleTrinket;
      if (otherTrinket == null) return false;

      return ToNativeType().Equals(otherTrinket.ToNativeType());
    }

    /// <summary>
    /// Uses the native value's hash so that it lines up with Equals; it falls back to the reference
    /// hash when the native value is null.
    /// </summary>
    public override int GetHashCode()
    {
      var nativeValue = ToNativeType();
      return nativeValue == null ? base.GetHashCode() : nativeValue.GetHashCode();
    }


    #endregion

    #region Exceptions

    /// <summary>
    /// Raised by ConvertToTrinket so that callers can catch NaN apart from other unknown-type
    /// failures.
    /// </summary>
    public class SimpleValueIsNaNException : ArgumentException
    {
    }


    #endregion
  }
}
