using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Text;
using PH = ElbeRix.Flow.Engine.Model.UI.Template.ParameterHelp.ParameterHelp;
namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
	#region PackedInputColumnTemplate

	public partial class PackedInputColumnTemplate : PackingContainer <PackedGridColumnTemplate>
	{
		#region Properties

		/// <summary>
		/// For help see: <see cref="PH.GridColumnDefinition_IsEditable"/>
		///  Only present in version 1. In newer versions, editable is determined by
		/// whether or not <see cref="SourceColumn"/> is null or not.
		/// </summary>
		public PackedBoolean IsEditable	{ get; set; }

		/// <summary>
		/// Whether a new row may be edited in this column is stored separately from whether
		/// existing rows may be edited.
		/// </summary>
		public PackedBoolean IsEditableForNew { get; set; }

		/// <summary>
		/// Holds the column reference as its type-and-path string; in newer versions a null value
		/// marks the column as not editable.
		/// </summary>
		public PackedString SourceColumn { get; set; }

		/// <summary>
		/// #parameterhelp GridColumnDefinition_InputType
		/// </summary>
		public PackedString InputType { get; set; }

		/// <summary>
		/// #parameterhelp GridColumnDefinition_DefaultValue
		/// </summary>
		public PackedString DefaultValue { get; set; }
		#endregion
	}

	#endregion

	#region Packed Numeric Column

	public partial class PackedNumericColumnTemplate : PackingContainer <PackedInputColumnTemplate>
	{
		#region Properties

		/// <summary>
		/// For help see: <see cref="PH.GridColumnDefinition_DisplayFormat"/>
		/// </summary>
		public PackedString DisplayFormat	{ get; set; }
		#endregion
	}

	#endregion

	#region Packed Text Column

	public partial class PackedTextColumnTemplate : PackingContainer <PackedInputColumnTemplate>
	{
		#region Properties
		#endregion

		/// <summary>
		/// #parameterhelp GridColumnDefinition_DefaultValue
		/// </summary>
		public PackedString		DefaultValue			{ get; set;}

	}

	#endregion

	#region Packed ValueList Column

	public partial class PackedValueListColumnTemplate : PackingContainer <PackedGridColumnTemplate>
	{
		#region Properties

		/// <summary>
		/// For help see: <see cref="PH.GridColumnDefinition_SourceExpression"/>
		/// </summary>
		public PackedString SourceExpression {  get; set; }

		/// <summary>
		/// For help see: <see cref="PH.GridColumnDefinition_RowTextExpression"/>
		/// </summary>
		public PackedString RowTextExpression {  get; set; }

		/// <summary>
		/// For help see: <see cref="PH.GridColumnDefinition_KeyExpression"/>
		/// </summary>
		public PackedString KeyExpression {  get; set; }

		/// <summary>
		/// For help see: <see cref="PH.GridColumnDefinition_SelectKey"/>
		/// </summary>
		public PackedBoolean SelectKey {  get; set; }

		/// <summary>
		/// #parameterhelp GridColumnDefinition_SourceColumnOrNull
		/// </summary>
		public PackedString SourceColumnOrNull { get; set; }

		/// <summary>
		/// #parameterhelp GridColumnDefinition_DependencyColumnIdentities
		/// </summary>
		public PackedObject<List<Guid>> DependencyColumnIdentities { get; set; }

		/// <summary>
		/// #parameterhelp GridColumnDefinition_IsEditableForNew
		/// </summary>
		public PackedBoolean IsEditableForNew { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
	#endregion
}
