/*
 * Writes and reads a compact text form of variable declarations. A simple field is written as its
 * name. A table adds "*", a record adds its members in parentheses, and a reference to a named
 * type adds ": Type". Named type definitions are prefixed with "$" and placed before the
 * parameters. For example, a record r of named type Addr with fields street and zip becomes
 * "$Addr(street, zip), r: Addr". Parse rebuilds the variables with a recursive descent over
 * tokens, sending type definitions into a shared TypeCollection that derived references resolve
 * against.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>This class is used to serialize and deserialize Fscript schema-style declared parameters into and from strings.</summary>
    public static class VariableSchema
    {
        /// <summary>Converts a list of workflow variables into a parameter string</summary>
        /// <param name="variables">The list of variables to convert</param>
        /// <returns>The parameter string. Or null if the input was null</returns>
        public static string Create(IEnumerable<WorkflowVariable> variables)
        {
            if (variables == null) return null;

            // Collects every named type that ToString meets while writing the parameters, so their
            // definitions can be written afterwards.
            var typeSpace = new TypeCollection();
            var parameterString = string.Join(", ", variables.Select(x => ToString(x, typeSpace)).ToList());
            var typeString = "";
            var serializedTypes = new HashSet<string>();
            // A while loop is used because writing one type can add further referenced types to
            // typeSpace. It ends once every name has been written. A type that refers to itself is
            // not added twice, because ToString checks ContainsType first.
            while (typeSpace.AllTypeNames.Any(t => !serializedTypes.Contains(t)))
            {
                var type = typeSpace.AllTypeNames.First(t => !serializedTypes.Contains(t));
                var contents = typeSpace.ResolveType(type);
                if (typeString.Length > 0)
                    typeString += ", ";
                serializedTypes.Add(type);
                typeString += "$" + ToString(new RecordVariable(type, contents), typeSpace);
            }
            // The trailing separator joins the type definitions to the parameters. With no named
            // types, the output is just the parameter list.
            if (typeString.Length > 0)
                typeString += ", ";
            return typeString + parameterString;
        }

        public static WorkflowVariableCollection ParseAsVariableCollection(string input)
        {
            return new WorkflowVariableCollection(Parse(input));
        }

        /// <summary>Converts the parameter string back into its list of variable declarations. </summary>
        /// <param name="input">Then string to parse</param>
        /// <returns>A list of workflow variable declarations</returns>
        public static IEnumerable<WorkflowVariable> Parse(string input)
        {
            if (string.IsNullOrEmpty(input))
                return Enumerable.Empty<WorkflowVariable>();
            // The reader is advanced once before parsing, so the recursive Parse starts on the
            // first token.
            var tokenReader = new TokenReader(input, new Tokenizer(FlowScriptVersion.Orig).Tokenize(input, false));
            tokenReader.Read();

            var typeCollection = new TypeCollection();
            // The top level parses as a plain field list. Type definitions land in typeCollection,
            // not among the returned members.
            return Parse(tokenReader, typeCollection).AsDirect().Members.Values;
        }

        private static IComplexContents Parse(TokenReader reader, TypeCollection typeCollection)
        {
            if (reader.CurrentIs(Tokenizer.TokenType.Colon))
            {
                // The colon is consumed and then the type name, leaving the reader on the token
                // after the name.
                reader.Read();
                if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
                    throw new SyntaxException("Unexpected token");
                var typeNameString = reader.ExtractCurrent();
                reader.Read();
                // Type definitions should have been included in the typecollection
                // for this reason we don't have to do anything with this typename.
                return new DerivedComplexContents(typeCollection, typeNameString);
            }
            var fields = new List<WorkflowVariable>();
            while (!reader.IsAtEnd)
            {
                bool isTypeDef = false;
                // A closing parenthesis ends this nested level, which also covers an empty "()".
                // The parenthesis is consumed before returning to the caller.
                if (reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
                {
                    reader.Read();
                    break;
                }

                if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
                    throw new SyntaxException("Unexpected token");
                string fieldName = reader.ExtractCurrent();
                reader.Read();
                // A leading "$" marks a named type definition and is stripped from the name.
                if (fieldName.StartsWith("$"))
                {
                    fieldName = fieldName.Substring(1);
                    isTypeDef = true;
                }
                // "_$" is how ToString escapes a real name that starts with "$". Dropping the
                // underscore restores it, and the field is not treated as a type definition.
                if (fieldName.StartsWith("_$"))
                {
                    fieldName = fieldName.Substring(1);
                }

                // "*" marks a table. A "$" definition cannot be a table. An opening parenthesis
                // after "*" is optional, so "t*: T" also works through the colon branch of the
                // recursive call.
                if (reader.CurrentIs(Tokenizer.TokenType.Times))
                {
                    if (isTypeDef)
                        throw new SyntaxException("Unexpected token");

                    reader.Read();
                    if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
                        reader.Read();
                    fields.Add(new TableVariable(fieldName, Parse(reader, typeCollection)));
                }
                else if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis) ||
                         reader.CurrentIs(Tokenizer.TokenType.Colon))
                {
                    // Either form becomes a record. Definitions go into typeCollection for later
                    // ": Name" references and are left out of the field list.
                    if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
                        reader.Read();
                    var variable = new RecordVariable(fieldName, Parse(reader, typeCollection));
                    if (isTypeDef)
                        typeCollection.Add(variable);
                    else
                        fields.Add(variable);
                }
                else
                {
                    // Any other token makes this a simple field; that token is not consumed here.
                    fields.Add(new SimpleVariable(fieldName));
                }

                // After a field, ")" closes this level and "," is skipped. The next loop pass then
                // requires a symbol.
                if (reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
                {
                    reader.Read();
                    break;
                }

                if (reader.CurrentIs(Tokenizer.TokenType.Comma))
                    reader.Read();
            }

            return new DirectComplexContents(fields);
        }

        private static string ToString(WorkflowVariable variable, TypeCollection typeCollection)
        {
            var result = variable.Name;
            // A real name starting with "$" gets a "_" prefix, so Parse does not read it as a type
            // definition.
            if (result.StartsWith("$"))
                result = "_" + result;
            // The table marker comes before the member list or type reference, for example "t*(a,
            // b)".
            if (variable.IsTable())
                result += "*";
            if (variable.IsComplex())
            {
                if (variable.AsComplex().ComplexContents.IsDerived())
                {
                    var derivedTypeName = variable.AsComplex().ComplexContents.AsDerived();
                    result += ": " + derivedTypeName.Name;
                    // A referenced type is recorded once, with its definition, so Create can write
                    // it as a "$" entry.
                    if (!typeCollection.ContainsType(derivedTypeName.Name))
                        typeCollection.Add(derivedTypeName.Name, derivedTypeName.GetTypeDefinition());
                }
                else
                {
                    // Inline members are written recursively, so nested named types are also
                    // collected into typeCollection.
                    result += "(" + String.Join(", ",
                        variable.AsComplex().Members.Values.Select(x => ToString(x, typeCollection)).ToList()) + ")";
                }
            }

            return result;
        }
    }
}
