/*
 * Converts workflow variables to type-definition text and back. ToTypeDefinition builds a
 * TypeDefinitionNode tree, with each complex variable's members becoming a nested definition, and
 * prints it. ParseTypeDefinition parses text into variables using the V614 script context.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine
{
	public class WorkflowVariableConverter
	{
		public string ToTypeDefinition(IEnumerable<WorkflowVariable> variables)
		{
			return this.ToTypeDefinitionNode(variables).Print().ToString(1);
		}

		TypeDefinitionNode ToTypeDefinitionNode(IEnumerable<WorkflowVariable> variables)
		{
			var result = new TypeDefinitionNode();

			foreach(var variable in variables)
			{
				if (variable is ComplexVariable c)
				{
					// Recursion gives each complex variable a nested definition built from its
					// member variables, so the nesting can go to any depth.
					result.Fields.Add(new TypeDefinitionNode.Field(variable.Name, variable.Type, null, this.ToTypeDefinitionNode(c.Members.Values), null));
				}
				else
				{
					result.Fields.Add(new TypeDefinitionNode.Field(variable.Name, variable.Type, null, null, null));
				}
			}

			return result;
		}

		public IEnumerable<WorkflowVariable> ParseTypeDefinition(string value)
		{
			return ExpressionParser.ParseTypeContents(value, new FlowScriptContext (FlowScriptVersion.V614)).Members.Values;
		}
	}
}
