using System;

using ElbeRix.Flow.ApiConnector.Contracts;

#pragma warning disable DTAA01 // MemberDataContract check : "This class is ok since it is only being used internally and not by any app.config"
namespace ElbeRix.Flow.ApiConnector
{
	/// <summary>
	/// Specifies the display name of a function parameter. Used when tha parameter name is e.g. arg0.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class ParameterDisplayNameAttribute : Attribute
	{
		/// <summary>
		/// Initiates a new instance of the <see cref="ParameterDisplayNameAttribute"/> class.
		/// </summary>
		public ParameterDisplayNameAttribute(string displayName)
		{
			// Only the shown name changes. The parameter keeps its real identifier, e.g. arg0.
			DisplayName = displayName;
		}

		/// <summary>
		/// Gets the display name of the function parameter.
		/// </summary>
		public string DisplayName { get; }
	}

	/// <summary>
	/// Defines a parameter name in combination with a data type.
	/// </summary>
	public class ParameterNameWithType
	{
		/// <summary>
		/// Gets or sets the identifier of the parameter.
		/// </summary>
		public string Identifier { get; set; }
		/// <summary>
		/// Gets or sets the type of the parameter.
		/// </summary>
		public Type DotnetType { get; set; }
	}

	/// <summary>
	/// Defines patterns to use as input masks on API parameters.
	/// </summary>
	public class Patterns
	{
		/// <summary>
		/// Gets the pattern for Flow expressions.
		/// </summary>
		public const string FlowExpression = @"{.*}$";
		/// <summary>
		/// Gets the pattern for a Boolean expression.
		/// </summary>
		public const string BooleanValue = FlowExpression + @"|(?i:(?:false)|(?:true))$";
		/// <summary>
		/// Gets the pattern for a Integer expression.
		/// </summary>
		public const string IntegerValue = FlowExpression + @"|^\d*$";
		/// <summary>
		/// Gets the pattern for a Decimal expression.
		/// </summary>
		public const string DecimalValue = FlowExpression + @"|^\d*(?:\.|,)?\d*$";
	}

	/// <summary>
	/// Specifies that a pattern mask should be used on an API parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class ParameterPatternAttribute : Attribute
	{
		/// <summary>
		/// Initiates a new instance of the <see cref="ParameterPatternAttribute"/> class.
		/// </summary>
		/// <param name="pattern">Regex pattern to use.</param>
		public ParameterPatternAttribute(string pattern)
		{
			// Patterns holds ready-made values for this. Each starts with FlowExpression as an
			// alternative, so a braced value such as "{x}" is accepted besides the typed form,
			// e.g. "42" for IntegerValue, "1,5" or "1.5" for DecimalValue, "TRUE" for BooleanValue
			// (case-insensitive).
			Pattern = pattern;
		}

		/// <summary>
		/// Gets the pattern to be used by the user interface when showing a function parameter edit field.
		/// </summary>
		public string Pattern { get; }
	}

	/// <summary>
	/// Specifies the treeview icons when they are created by the user interface.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public class TreeIconAttribute : Attribute
	{
		/// <summary>
		/// Initiates a new instance of the <see cref="TreeIconAttribute"/> class.
		/// </summary>
		/// <param name="iconId">Id of the icon to use (of slice type Icon in the icon repository).</param>
		public TreeIconAttribute(string iconId)
		{
			// The id is stored as given, with no check that it exists.
			IconID = iconId;
		}

		/// <summary>
		/// Gets the icon id to use for the class or method.
		/// </summary>
		public string IconID
		{
			get;
		}
	}

	/// <summary>
	/// Specifies the valid value(s) of a parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class ValidValueAttibute : Attribute
	{
		/// <summary>
		/// The value. Required.
		/// </summary>
		public string Value { get; }

		/// <summary>
		/// Constructs a new instance of the <see cref="ValidValueAttibute"/> class.
		/// </summary>
		public ValidValueAttibute(string value)
		{
			// AllowMultiple is set, so one member can carry several of these, one per valid value.
			// Each value is kept as a string whatever the member's type.
			Value = value;
		}
	}
}
#pragma warning restore DTAA01 // MemberDataContract check : "This class is ok since it is only being used internally and not by any app.config"
