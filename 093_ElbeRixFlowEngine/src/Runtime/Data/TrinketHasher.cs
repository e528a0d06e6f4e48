namespace ElbeRix.Flow.Engine.Runtime.Data
{
	/// <summary>
	/// Hash that agrees with loose equality across types, so 1, "true" and true can land in one
	/// bucket.
	/// </summary>
	public static class TrinketHasher
	{
		public static int GetHash(Trinket value)
		{
			const int EXPECTED_TRUE_VALUE = 1;
			// Date-like strings hash as their parsed date; a matching prefix that fails to parse
			// hashes as the value itself.
			if (TrinketConvert.CanConvert<DateTimeTrinket>(value))
			{
				try
				{
					return value.ConvertToDateTimeTrinket().GetHashCode();
				}
				catch (TrinketConversionException)
				{
				}
			}
			else if (TrinketConvert.CanConvert<NumericTrinket>(value) && !(value is BooleanTrinket)) //We do not want to hash a numeric value with a boolean trinket, since 1 and true don't necessarily match
			{
				var numeric = value.ConvertToNumericTrinket();
				if (numeric.Value == EXPECTED_TRUE_VALUE)
				{
					return true.GetHashCode();
				}
				else if (numeric.Value == 0.0m)
				{
					return false.GetHashCode();
				}
			}
			else if (value is StringTrinket stringTrinket)
			{
				// Only these three spellings match; "tRuE" hashes as plain text.
				if (stringTrinket.Value == "true" || stringTrinket.Value == "TRUE" || stringTrinket.Value == "True")
				{
					return true.GetHashCode();
				}
				else if (stringTrinket.Value == "false" || stringTrinket.Value == "FALSE" || stringTrinket.Value == "False")
				{
					return false.GetHashCode();
				}
			}

			return value.GetHashCode();
		}
	}
}
