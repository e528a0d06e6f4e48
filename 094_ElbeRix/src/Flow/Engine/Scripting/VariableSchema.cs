/*
 * Converts between a list of workflow variables and a compact text notation, in both directions.
 * Create writes plain names for simple variables, "name*" for tables, "name(...)" for inline
 * members and "name: Type" for derived contents, and registers each derived type in a
 * TypeCollection. It then puts the collected types first, as "$Type(...)" entries. Parse tokenizes
 * the text and reads it recursively with one shared TypeCollection. Entries starting with "$" are
 * added to that collection as types, and ": Type" references are built against the same
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
	public static class VariableSchema
	{
		/// <summary>
		/// Creates a script representation of a sequence of <see cref="WorkflowVariable"/>s.
		/// The $name notation identifies named record type structures in the output script.
		/// </summary>
		/// <param name="variables">The parameters defining the state of the process at a specific time.</param>
		/// <returns>A script representation of the input variable sequence, or <c>null</c> when <paramref name="variables"/> is <c>null</c>.</returns>
		public static string Create(IEnumerable<WorkflowVariable> variables)
		{
			if (variables == null)
				return null;

			var typeSpace = new TypeCollection();
			// Writing the variables first fills typeSpace with every derived type they refer to;
			// the type loop below depends on that.
			var nonTypeVariables = string.Join(", ", variables.Select(x => ToString(x, typeSpace)).ToList());
			var typeVariables = string.Empty;

			var serializedTypes = new HashSet<string>();
			// Writing a type definition can add more types to typeSpace, so each pass checks all
			// names again until every one is written; serializedTypes keeps any name from being
			// written twice.
			while (typeSpace.AllTypeNames.Any(t => !serializedTypes.Contains(t))) {
				var nextTypeName = typeSpace.AllTypeNames.First(t => !serializedTypes.Contains(t));
				var typeDef = typeSpace.ResolveType(nextTypeName);
				if (typeVariables.Length > 0)
					typeVariables += ", ";
				serializedTypes.Add(nextTypeName);
				typeVariables += '$' + ToString(new RecordVariable(nextTypeName, typeDef), typeSpace);
			}

			if (typeVariables.Length > 0)
				typeVariables += ", ";
			// Types come before the plain variables, e.g. "$Addr(street, city), home: Addr, name".
			return typeVariables + nonTypeVariables;
		}

		public static WorkflowVariableCollection ParseAsVariableCollection(string input)
		{
			return new WorkflowVariableCollection(Parse(input));
		}

		/// <summary>
		/// Null or empty input yields no variables; otherwise the top-level contents are read to
		/// the end of the input and their members are returned.
		/// </summary>
		public static IEnumerable<WorkflowVariable> Parse(string input)
		{
			if (string.IsNullOrEmpty(input))
				return Enumerable.Empty<WorkflowVariable>();

			var tokenizer = new Tokenizer();
			var tokenReader = new TokenReader(input, tokenizer.Tokenize(input, false));
			// The reader is moved onto the first token before parsing starts.
			tokenReader.Read();

			var typeCollection = new TypeCollection();
			return Parse(tokenReader, typeCollection).AsDirect().Members.Values;
		}

		/// <summary>
		/// Reads either ": TypeName", which returns derived contents tied to the collection, or a
		/// comma-separated member list. The list ends at a closing parenthesis, which is consumed,
		/// or at the end of input. Nested lists recurse, and the caller has already consumed the
		/// opening parenthesis.
		/// </summary>
		private static IComplexContents Parse(TokenReader reader, TypeCollection typeCollection)
		{
			if (reader.CurrentIs(Tokenizer.TokenType.Colon)) {
				reader.Read();
				if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
					throw new SyntaxException("Unexpected token");
				var typeName = reader.ExtractCurrent();
				reader.Read();
				return new DerivedComplexContents(typeCollection, typeName);
			}

			var variables = new List<WorkflowVariable>();
			while (!reader.IsAtEnd) {
				bool allowTableNotation = false;

				if (reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis)) {
					reader.Read();
					return new DirectComplexContents(variables);
				}

				if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
					throw new SyntaxException("Unexpected token");

				var name = reader.ExtractCurrent();
				reader.Read();
				// "$Name(...)" declares a named type: its record goes into the collection rather
				// than into the variable list.
				if (name.StartsWith("$")) {
					// type variables prefix!
					name = name.Substring(1);
					allowTableNotation = true;
				}

				// "$Name*" is rejected because a type declaration cannot be a table.
				if (reader.CurrentIs(Tokenizer.TokenType.Times)) {
					if (allowTableNotation)
						throw new SyntaxException("Unexpected token");
					// we got a table!
					reader.Read();
					// The opening parenthesis after "*" is optional, so both "rows*: Row" and
					// "rows*(a, b)" parse.
					if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
						reader.Read();
					variables.Add(new TableVariable(name, Parse(reader, typeCollection)));
				} else if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis) || reader.CurrentIs(Tokenizer.TokenType.Colon)) {
					// complex content detected
					if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
						reader.Read();

					var rec = new RecordVariable(name, Parse(reader, typeCollection));
					if (allowTableNotation)
						typeCollection.Add(rec);
					else
						variables.Add(rec);
				} else {
					// create simple that was not followed by complex content symbols.
					variables.Add(new SimpleVariable(name));
				}

				if (reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis)) {
					reader.Read();
					return new DirectComplexContents(variables);
				}

				// A comma is skipped when present; a missing comma is not treated as an error.
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();

			}
			return new DirectComplexContents(variables);
		}

		/// <summary>
		/// Builds one entry recursively; derived contents print only their type name and add the
		/// type definition once, so Create can write it out afterwards.
		/// </summary>
		private static string ToString(WorkflowVariable variable, TypeCollection typeCollection)
		{
			var str = variable.Name;
			if (variable.IsTable())
				str += "*";

			if (variable.IsComplex()) {
				if (variable.AsComplex().ComplexContents.IsDerived()) {
					var p = variable.AsComplex().ComplexContents.AsDerived();
					str += ": " + p.Name;
					if (!typeCollection.ContainsType(p.Name))
						typeCollection.Add(p.Name, p.GetTypeDefinition());
				} else {
					str += "(" + string.Join(", ", variable.AsComplex().Members.Values.Select(x => ToString(x, typeCollection)).ToList()) + ")";
				}
			}
			return str;
		}
		
	}
}
