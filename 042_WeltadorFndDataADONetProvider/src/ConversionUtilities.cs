/*
 * Converts values between the Fnd attribute model and ADO.NET types. GetValueFromAttribute turns
 * an attribute into a boxed CLR value or DBNull, and FndAPCommand uses it to copy output bind
 * values back into parameters. CreateFndAttributeFromDbType picks an empty attribute kind for a
 * DbType. GetFndAttributeForParameter builds on that choice and fills the attribute from a
 * parameter's Value. GetTypeFromFndAttributeType gives the CLR type that matches each attribute
 * kind. Any kind or DbType outside the listed cases throws InvalidOperationException.
 */
using System;
using System.Data;

namespace Weltador.Fnd.Data.ADONetProvider
{
	internal static class ConversionUtilities
	{
		internal static object GetValueFromAttribute(FndAttribute attribute)
		{
			object val = null;

			// A null attribute returns DBNull before any cast, so the cases below never see IsNull
			// set. The typed cases also send non-existent or invalid values to DBNull.
			if (attribute.IsNull)
				return DBNull.Value;

			switch (attribute.GetAttributeType())
			{
				case FndAttributeType.Text:
					val = ((FndAlphaAttribute)attribute).GetValue();

					// A non-null text attribute whose value is null yields an empty string, so
					// callers get "" rather than a null reference.
					if (val == null)
						val = String.Empty;

					break;

				case FndAttributeType.Binary:
					val = ((FndBinaryAttribute)attribute).GetValue();

					break;

				case FndAttributeType.Bool:
					val = ((FndBoolAttribute)attribute).GetValue();

					break;

				case FndAttributeType.TimeStamp:
					FndTimeStampAttribute timeAttr = (FndTimeStampAttribute)attribute;
					// When the attribute is missing, invalid or null, the value is not read at all
					// and the result is DBNull; otherwise GetValue is called with
					// DateTime.MinValue as its argument.
					if (!timeAttr.Existent || timeAttr.IsInvalidValue || timeAttr.IsNull)
						val = DBNull.Value;
					else
						val = timeAttr.GetValue(DateTime.MinValue);

					break;

				case FndAttributeType.Time:
					FndTimeAttribute additionalTimeAttr = (FndTimeAttribute)attribute;
					if (!additionalTimeAttr.Existent || additionalTimeAttr.IsInvalidValue || additionalTimeAttr.IsNull)
						val = DBNull.Value;
					else
						val = additionalTimeAttr.GetValue(DateTime.MinValue);
					break;

				case FndAttributeType.Date:
					FndDateAttribute dateAttr = (FndDateAttribute)attribute;
					if (!dateAttr.Existent || dateAttr.IsInvalidValue || dateAttr.IsNull)
						val = DBNull.Value;
					else
						val = dateAttr.GetValue(DateTime.MinValue);
					break;

				case FndAttributeType.Decimal:
					FndDecimalAttribute decimalAttr = (FndDecimalAttribute)attribute;
					if (!decimalAttr.Existent || decimalAttr.IsInvalidValue || decimalAttr.IsNull)
						val = DBNull.Value;
					else
						val = decimalAttr.GetValue(Decimal.MinValue);
					break;

				case FndAttributeType.Number:
					FndNumberAttribute numberAttr = (FndNumberAttribute)attribute;
					if (!numberAttr.Existent || numberAttr.IsInvalidValue || numberAttr.IsNull)
						val = DBNull.Value;
					else
						val = numberAttr.GetValue(Double.MinValue);
					break;

				case FndAttributeType.Integer:
					FndIntegerAttribute integerAttr = (FndIntegerAttribute)attribute;
					if (!integerAttr.Existent || integerAttr.IsInvalidValue || integerAttr.IsNull)
						val = DBNull.Value;
					else
						val = integerAttr.GetValue(Int64.MinValue);
					break;

				case FndAttributeType.Long:
					// Long values are read through FndTextAttribute and Text values through
					// FndAlphaAttribute, matching the classes CreateFndAttributeFromDbType creates
					// for String and AnsiString.
					val = ((FndTextAttribute)attribute).GetValue();

					if (val == null)
						val = String.Empty;

					break;

				default:
					throw new InvalidOperationException(attribute.GetAttributeType().ToString() + " not supported");
			}

			return val;
		}


		/// <summary>
		/// The three time kinds all map to DateTime, and both Text and Long map to string, so this
		/// mapping cannot be reversed uniquely.
		/// </summary>
		internal static Type GetTypeFromFndAttributeType(FndAttributeType attrType)
		{
			switch (attrType)
			{
				case FndAttributeType.Text:
					return Type.GetType("System.String");

				case FndAttributeType.Binary:
					return typeof(byte[]);

				case FndAttributeType.Bool:
					return typeof(Boolean);

				case FndAttributeType.TimeStamp:
					return typeof(DateTime);

				case FndAttributeType.Time:
					return typeof(DateTime);

				case FndAttributeType.Date:
					return typeof(DateTime);

				case FndAttributeType.Number:
					return typeof(double);

				case FndAttributeType.Decimal:
					return typeof(decimal);

				case FndAttributeType.Integer:
					return typeof(long);

				case FndAttributeType.Long:
					return Type.GetType("System.String");

				default:
					throw new InvalidOperationException(attrType.ToString() + " not supported");
			}
		}

		/// <summary>
		/// Several DbTypes collapse into one kind. Currency, Double and Single become the
		/// double-based number attribute. Every integer width from SByte to UInt64 becomes the
		/// Int64-based integer attribute. DbType.DateTime becomes a timestamp, while Date and Time
		/// keep their own kinds. Types such as Guid, Object or DateTime2 throw.
		/// </summary>
		internal static FndAttribute CreateFndAttributeFromDbType(DbType dbType)
		{
			switch (dbType)
			{
				case DbType.AnsiString:
					return new FndAlphaAttribute();

				case DbType.AnsiStringFixedLength:
					return new FndAlphaAttribute();

				case DbType.Binary:
					return new FndBinaryAttribute();

				case DbType.Boolean:
					return new FndBoolAttribute();

				case DbType.Date:
					return new FndDateAttribute();

				case DbType.DateTime:
					return new FndTimeStampAttribute();

				case DbType.Currency:
					return new FndNumberAttribute();

				case DbType.Decimal:
					return new FndDecimalAttribute();

				case DbType.Double:
					return new FndNumberAttribute();

				case DbType.Single:
					return new FndNumberAttribute();

				case DbType.String:
					return new FndTextAttribute();

				case DbType.StringFixedLength:
					return new FndTextAttribute();

				case DbType.Time:
					return new FndTimeAttribute();

				case DbType.Byte:
					return new FndIntegerAttribute();

				case DbType.Int16:
					return new FndIntegerAttribute();

				case DbType.Int32:
					return new FndIntegerAttribute();

				case DbType.Int64:
					return new FndIntegerAttribute();

				case DbType.SByte:
					return new FndIntegerAttribute();

				case DbType.UInt16:
					return new FndIntegerAttribute();

				case DbType.UInt32:
					return new FndIntegerAttribute();

				case DbType.UInt64:
					return new FndIntegerAttribute();

				default:
					throw new InvalidOperationException(dbType.ToString() + " not supported");
			}
		}


		/// <summary>
		/// The attribute kind comes from the parameter's DbType, not from the runtime type of its
		/// Value. Text, Long and Binary use direct casts, so their value must already be a string
		/// or byte[]. The other kinds go through Convert, e.g. DbType.Int32 with the value "42"
		/// becomes 42L, while DbType.UInt64 with ulong.MaxValue throws OverflowException in
		/// Convert.ToInt64.
		/// </summary>
		internal static FndAttribute GetFndAttributeForParameter(FndApCommandParameter parameter)
		{
			FndAttribute attribute = CreateFndAttributeFromDbType(parameter.DbType);

			// Both null and DBNull produce a null attribute of the chosen kind, so the kind still
			// reaches the bind variable.
			if (parameter.Value == null || parameter.Value == DBNull.Value)
				attribute.IsNull = true;
			else
			{
				object val = parameter.Value;

				switch (attribute.GetAttributeType())
				{
					case FndAttributeType.Text:
						((FndAlphaAttribute)attribute).SetValue((string)val);
						break;

					case FndAttributeType.Binary:
						((FndBinaryAttribute)attribute).SetValue((byte[])val);
						break;

					case FndAttributeType.Bool:
						((FndBoolAttribute)attribute).SetValue(Convert.ToBoolean(val));
						break;

					case FndAttributeType.TimeStamp:
						((FndTimeStampAttribute)attribute).SetValue(Convert.ToDateTime(val));
						break;

					case FndAttributeType.Time:
						((FndTimeAttribute)attribute).SetValue(Convert.ToDateTime(val));
						break;

					case FndAttributeType.Date:
						((FndDateAttribute)attribute).SetValue(Convert.ToDateTime(val));
						break;

					case FndAttributeType.Decimal:
						((FndDecimalAttribute)attribute).SetValue(Convert.ToDecimal(val));
						break;

					case FndAttributeType.Number:
						((FndNumberAttribute)attribute).SetValue(Convert.ToDouble(val));
						break;

					case FndAttributeType.Integer:
						((FndIntegerAttribute)attribute).SetValue(Convert.ToInt64(val));
						break;

					case FndAttributeType.Long:
						((FndTextAttribute)attribute).SetValue((string)val);
						break;

					default:
						throw new InvalidOperationException(attribute.GetAttributeType().ToString() + " not supported");
				}
			}

			return attribute;
		}
	}
}
