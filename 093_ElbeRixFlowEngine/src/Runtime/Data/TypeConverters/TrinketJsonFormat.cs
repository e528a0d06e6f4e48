/*
 * Holds the JSON field and type names used when converting trinkets. Each full type name is a
 * compile-time constant built from the prefix and a short name. Field keys are short strings, so
 * readers and writers must use these exact constants.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters;

internal static class TrinketJsonFormat
{
	/// <summary>
	/// Full names are the prefix plus the short name, e.g.
	/// "ElbeRix.Flow.Engine.Runtime.Data.NullTrinket".
	/// </summary>
	private const string FullTypeNamePrefix = "ElbeRix.Flow.Engine.Runtime.Data.";

	/// <summary>
	/// This key names the field that holds the type name. Its value is the literal two-character
	/// string "$t".
	/// </summary>
	public const string TypeFieldName = "$t";
	public const string NullTypeName = "NullTrinket";
	public const string NullFullTypeName = FullTypeNamePrefix + NullTypeName;
	public const string StringTypeName = "StringTrinket";
	public const string StringFullTypeName = FullTypeNamePrefix + StringTypeName;
	public const string NumericTypeName = "NumericTrinket";
	public const string NumericFullTypeName = FullTypeNamePrefix + NumericTypeName;
	public const string BooleanTypeName = "BooleanTrinket";
	public const string BooleanFullTypeName = FullTypeNamePrefix + BooleanTypeName;
	public const string DateTimeTypeName = "DateTimeTrinket";
	public const string DateTimeFullTypeName = FullTypeNamePrefix + DateTimeTypeName;
	public const string RecordTypeName = "RecordTrinket";
	public const string RecordFullTypeName = FullTypeNamePrefix + RecordTypeName;
	public const string SequenceTypeName = "SequenceTrinket";
	public const string SequenceFullTypeName = FullTypeNamePrefix + SequenceTypeName;
	/// <summary>
	/// The short name here is "BinaryStreamTrinket", not "BinaryTrinket", so BinaryFullTypeName
	/// ends in "Data.BinaryStreamTrinket".
	/// </summary>
	public const string BinaryTypeName = "BinaryStreamTrinket";
	public const string BinaryFullTypeName = FullTypeNamePrefix + BinaryTypeName;
	public const string LegacyTableTypeName = "TableTrinket";
	public const string LegacyTableFullTypeName = FullTypeNamePrefix + LegacyTableTypeName;

	/// <summary>
	/// StringValueName "v" and SimpleValueName "value" are two separate keys and cannot be used in
	/// place of each other.
	/// </summary>
	public const string StringValueName = "v";
	public const string SimpleValueName = "value";
	public const string RecordTrinketsName = "trinkets";
	public const string SequenceElementsName = "e";
	public const string SequenceElementTypeName = "t";
	/// <summary>
	/// This is an integer, unlike the string constants around it; its value is 2.
	/// </summary>
	public const int SequenceVersion = 2;
	public const string BinaryTreasureName = "treasure";
	public const string TreasureIdentityName = "identity";
	/// <summary>
	/// Booleans use the one-character strings "1" and "0", not "true" and "false".
	/// </summary>
	public const string BooleanTrue = "1";
	public const string BooleanFalse = "0";
}
