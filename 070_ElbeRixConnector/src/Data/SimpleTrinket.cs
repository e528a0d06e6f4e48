/*
 * Base for single-value trinkets, with conversion from .NET values, and equality and hashing based
 * on the native value each subclass returns.
 */
using System;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	public abstract class SimpleTrinket : Trinket
	{
		public class SimpleValueIsNaNException : ArgumentException
		{
		}

		public abstract override object ToNativeType();

		public static bool IsKnownSimpleType(Type dotNetType)
		{
			return dotNetType == typeof (string) || dotNetType == typeof (double) || dotNetType == typeof (decimal) || dotNetType == typeof (float) || dotNetType == typeof (int) || dotNetType == typeof (bool) || dotNetType == typeof (DateTime);
		}

	    public static SimpleTrinket ConvertToTrinket( object dotNetValueObject )
	    {
            // Integer, decimal, float and non-NaN double values become decimals, and
            // Convert.ToDecimal throws OverflowException for values beyond decimal's range, such
            // as 1e30 or infinity.
            if (dotNetValueObject is decimal || dotNetValueObject is long || dotNetValueObject is short || dotNetValueObject is float || dotNetValueObject is int || dotNetValueObject is long || (dotNetValueObject is double && !double.IsNaN((double)dotNetValueObject)))
	        {
	            return new NumericTrinket { Value = Convert.ToDecimal(dotNetValueObject) };
	        }

            if (dotNetValueObject is Guid)
            {
                return new StringTrinket { Value = ((Guid)dotNetValueObject).ToString() };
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

	        // Null and DBNull both become an empty string, so afterwards they cannot be told apart
	        // from a real empty string.
	        if (dotNetValueObject is DBNull || dotNetValueObject == null)
	        {
	            return new StringTrinket { Value = string.Empty };
	        }

	        // NaN doubles skip the numeric branch above and land here.
	        if (dotNetValueObject is double && double.IsNaN((double)dotNetValueObject))
	        {
	            throw new SimpleValueIsNaNException();
	        }

            // Any other type, such as char or byte, is rejected.
            throw new ArgumentException(string.Format("Unknown simple type '{0}'.", dotNetValueObject.GetType().Name));
    }

		public override bool Equals(object obj)
		{
			var simpleTrinket = obj as SimpleTrinket;
			// Equality compares the boxed native values, so trinkets whose native types differ,
			// such as a decimal and a string, are unequal.
			return simpleTrinket != null && ToNativeType().Equals(simpleTrinket.ToNativeType());
		}

		public override int GetHashCode()
		{
			var value = ToNativeType();
			if (value == null)
			{
				return base.GetHashCode();
			}
			return value.GetHashCode();
		}
	}
}
