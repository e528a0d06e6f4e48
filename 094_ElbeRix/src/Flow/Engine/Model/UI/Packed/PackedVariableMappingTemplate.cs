namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="VariableMappingTemplate"/>.
	/// </summary>
	public class PackedVariableMappingTemplate : PackingContainer
	{
		/// <summary>
		/// The variable type is a plain string, so the type name is not resolved or checked here.
		/// </summary>
		PackedString variableName;
		PackedString variableType;
		/// <summary>
		/// The mapping expression is a raw string.
		/// </summary>
		PackedString mappingExpression;
		/// <summary>
		/// Each child is a nested mapping for a parameter of the expression, so a mapping can form
		/// a tree of any depth, and the list may be null at any level.
		/// </summary>
		PackedList childs;

		/// <summary>
		/// Gets or sets the name of the variable to be mapped.
		/// </summary>
		/// <value>The name of the variable.</value>
		public PackedString VariableName
		{
			get
			{
				return this.variableName;
			}
			set
			{
				this.variableName = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the variable to be mapped.
		/// </summary>
		/// <value>The type of the variable.</value>
		public PackedString VariableType
		{
			get
			{
				return this.variableType;
			}
			set
			{
				this.variableType = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression to determine the actual mapped value.
		/// </summary>
		/// <value>The mapping expression.</value>
		public PackedString MappingExpression
		{
			get
			{
				return this.mappingExpression;
			}
			set
			{
				this.mappingExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets the parameter mappings that are used in the mapped expression.
		/// </summary>
		/// <value>The childs.</value>
		public PackedList Childs
		{
			get
			{
				return this.childs;
			}
			set
			{
				this.childs = value;
			}
		}
	}
}
