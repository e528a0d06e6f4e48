/*
 * Record type definition held as a list of fields. Each field carries a name, a variable type, an
 * optional referenced type name, an optional nested definition and an optional default expression.
 * Print renders the fields as a comma-separated block between square brackets, recursing into
 * nested definitions. Field.ToVariable hands resolution to
 * TypeDeclarationStatementNode.ResolveField.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class TypeDefinitionNode : SyntaxTreeNode
	{
		public TypeDefinitionNode()
		{
			Fields = new List<Field>();
		}

		public List<Field> Fields { get; private set; }

		internal Doc Print()
		{
			return Doc.CommaSeparatedBlock("[", Fields.Select(PrintRecordField).ToArray(), "]");
		}

		private Doc PrintRecordField(Field field)
		{
			// A nested definition is printed only for Record and Table fields, and a Table field
			// adds a star. For example, a table field items renders as items: * followed by its
			// bracketed block.
			if (field.SubTypeDefinitionOrNull != null && field.Type == WorkflowVariable.VariableType.Record)
			{
				return Doc.Text(field.Name) + ": " + field.SubTypeDefinitionOrNull.Print();
			}

			if (field.SubTypeDefinitionOrNull != null && field.Type == WorkflowVariable.VariableType.Table)
			{
				return Doc.Text(field.Name) + ": *" + field.SubTypeDefinitionOrNull.Print();
			}

			// Any other field prints as its bare name, even when a nested definition is set.
			return field.Name;
		}

		public class Field
		{
			/// <summary>
			/// The constructor is internal and the setters are private, so a field cannot be
			/// changed after construction.
			/// </summary>
			internal Field(string name, WorkflowVariable.VariableType type, string referencedTypeOrNull, TypeDefinitionNode subTypeDefinition, ICanBeEvaluated defaultValueOrNull)
			{
				Name = name;
				Type = type;
				DefaultValueExpressionOrNull = defaultValueOrNull;
				ReferencedTypeOrNull = referencedTypeOrNull;
				SubTypeDefinitionOrNull = subTypeDefinition;
			}

			public string Name { get; private set; }
			public string ReferencedTypeOrNull { get; private set; }
			public WorkflowVariable.VariableType Type { get; private set; }
			internal ICanBeEvaluated DefaultValueExpressionOrNull { get; private set; }
			public TypeDefinitionNode SubTypeDefinitionOrNull { get; private set; }

			public WorkflowVariable ToVariable(IExpressionScope scope, ITypeSpace typeSpace)
			{
				return TypeDeclarationStatementNode.ResolveField(this, scope, typeSpace);
			}
		}
	}
}
