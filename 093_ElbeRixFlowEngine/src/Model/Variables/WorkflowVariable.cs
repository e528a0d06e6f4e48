using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Variables are containers used to pass data between activities
    /// at runtime.
    /// </summary>
    public abstract class WorkflowVariable
    {
        /// <summary>
        /// Allows at most two leading dollar signs, then letters, digits or underscores; for
        /// example "$$x1" and "_a" match, while "1a" and "$$$x" do not.
        /// </summary>
        private static readonly Regex VariableNamePattern = new Regex(@"^\$?[\$a-zA-Z_][_a-zA-Z0-9]*$");

        #region Member properties
        /// <summary>
        /// Determins if variable is psudo-variable used as future in case
        /// there's a cyclical data dependency.
        /// </summary>
        public bool IsFuture { get; set; }

        /// <summary>
        /// Determins if the variable declared in the script of behavior.
        /// </summary>
        public bool IsSystemVariable { get; set; }
        #endregion

        /// <summary>
        /// Only the format is checked here; reserved keywords pass, and IsValidVariableName is the
        /// check that rejects them.
        /// </summary>
        protected WorkflowVariable(string name)
        {
            // An empty name reports ArgumentNullException just as null does, so callers cannot
            // tell the two cases apart.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (!IsValidName(name))
            {
                throw new ArgumentException($"'{name}' is not a valid variable name.");
            }

            Name = name;
        }

        protected WorkflowVariable(string name, bool nullable)
            : this(name)
        {
            Nullable = nullable;
        }

        public enum VariableType
        {
            Simple,
            Record,
            Table,
            Tuple,
            Sequence,
            Null,
            Union,
            Untyped,
            Void,
        }

        /// <summary>
        ///     Number of nodes that using this variable.
        /// </summary>
        public int ReferenceCount { get; set; }

        /// <summary>
        /// Verify that variable name matches rules imposed by script engine
        /// </summary>
        /// <param name="variableName"></param>
        /// <param name="allowEmpty"></param>
        /// <returns></returns>
        public static bool IsValidVariableName(string variableName, bool allowEmpty)
        {
            // Null and empty are treated alike, and allowEmpty alone decides the result for them.
            if (string.IsNullOrEmpty(variableName))
            {
                return allowEmpty;
            }

            return IsValidName(variableName) && !FlowScriptExpression.IsReservedKeyword(variableName);
        }

        public static bool IsValidName(string name)
        {
            return name != null && VariableNamePattern.IsMatch(name);
        }

        /// <summary>
        /// Find characters that are invalid in a variable name
        /// </summary>
        /// <param name="name">Variable name</param>
        /// <returns></returns>
        public static IEnumerable<char> GetInvalidCharactersInName(string name)
        {
            var invalid = Enumerable.Empty<char>();

            // Each character is tested alone against the full name pattern, so a digit counts as
            // invalid even where it would be fine inside a name. A null name yields an empty
            // sequence.
            return name?.ToCharArray().Select(currentChar => new
                {
                    currentChar,
                    valid = VariableNamePattern.IsMatch(currentChar.ToString())
                })
                .Where(a => !a.valid)
                .Select(a => a.currentChar) ?? invalid;
        }

        public static string NormalizeName(string name)
        {
            // Removes every non-word character, such as spaces or hyphens, before diacritics are
            // stripped. The result can still start with a digit or be empty, so it may not pass
            // IsValidName.
            var alphanumeric = Regex.Replace(name, @"\W", string.Empty);
            return RemoveDiacritics(alphanumeric);
        }

        /// <summary>
        ///  Unicode "pretty" characters could be used for regular variables.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string RemoveDiacritics(string text)
        {
            // Decomposition splits an accented letter into its base letter and a combining mark,
            // so dropping the marks leaves the base; for example "é" becomes "e".
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);

            // Recomposes whatever combined characters remain once the marks are gone.
            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Create new copy of variable with a new name.
        /// </summary>
        /// <returns></returns>
        public WorkflowVariable CloneAndRename(string newName)
        {
            var clone = CloneVariable();
            // The new name bypasses the constructor's validation.
            clone.Name = newName;
            return clone;
        }

        /// <summary>
        /// Compares the types of two variables, not their initial values.
        /// </summary>
        /// <returns></returns>
        public static bool AreVariableTypesEqual(WorkflowVariable variable1, WorkflowVariable variable2)
        {
            if (variable1.Type != variable2.Type) return false;

            // Only complex variables carry member structure, so two non-complex variables of equal
            // Type are equal.
            if (!(variable1 is ComplexVariable complex1)) return true;

            // Type equality already holds here, so the cast is expected to give a ComplexVariable.
            return AreComplexContentsEqual(complex1, variable2 as ComplexVariable);
        }

        public static bool AreAllVariablesEqual(IEnumerable<WorkflowVariable> variables)
        {
            // Materialises the input once, so the sequence is not enumerated again by Any, Count
            // and First.
            variables = variables.ToList();

            if (!variables.Any()) return true;
            if (variables.Count() == 1) return true;

            return variables.Skip(1).All(v => AreVariablesEqual(variables.First(), v));
        }

        public static bool AreVariablesEqual(WorkflowVariable variable1, WorkflowVariable variable2)
        {
            return variable1.Name == variable2.Name && AreVariableTypesEqual(variable1, variable2);
        }

        public static bool AreComplexContentsEqual(ComplexVariable c1, ComplexVariable c2)
        {
            return AreComplexContentsEqual(c1.ComplexContents, c2.ComplexContents);
        }

        public static bool AreComplexContentsEqual(IComplexContents c1, IComplexContents c2)
        {
            // When both contents are derived, only the type names are compared and the members are
            // never looked at.
            if (c1.IsDerived() && c2.IsDerived())
            {
                var derived1 = c1.AsDerived();
                var derived2 = c2.AsDerived();
                return derived1.Name == derived2.Name;
            }

            // Members must match in both directions: every key of c1 is in c2 with an equal
            // variable, and c2 has no extra keys.
            return c1.Members.All(pair => c2.Members.ContainsKey(pair.Key) && AreVariablesEqual(pair.Value, c2.Members[pair.Key]))
                   && c2.Members.Keys.All(k => c1.Members.ContainsKey(k));
        }

        /// <summary>
        /// Returns the first key that is missing or unequal in c2, otherwise the first key present
        /// only in c2, otherwise null.
        /// </summary>
        public static string ComplexContentFirstDifference(ComplexVariable c1, ComplexVariable c2)
        {
            if (c1.Members.Any(pair => !c2.Members.ContainsKey(pair.Key) || !AreVariablesEqual(pair.Value, c2.Members[pair.Key])))
            {
                return c1.Members.First(pair => !c2.Members.ContainsKey(pair.Key) || !AreVariablesEqual(pair.Value, c2.Members[pair.Key])).Key;
            }

            return c2.Members.Keys.FirstOrDefault(k => !c1.Members.ContainsKey(k));
        }

        /// <summary>
        /// Create a nullable copy of the variable.
        /// </summary>
        public WorkflowVariable MakeNullable()
        {
            var clone = CloneVariable();
            clone.Nullable = true;
            return clone;
        }

        /// <summary>
        /// Create a copy of the variable that names the declared type it was built from.
        /// </summary>
        public WorkflowVariable SetTypeName(string typeName, global::Engine.Scripting2.Maybe<global::Engine.Scripting2.Typing.Types.TypeNamespace> module)
        {
            var clone = CloneVariable();
            clone.TypeName = typeName;
            clone.Module = module;
            return clone;
        }

        public string Name { get; set; }

        /// <summary>
        /// Determins if the variable may also hold null.
        /// </summary>
        public bool Nullable { get; set; }

        /// <summary>
        /// Name of the declared type the variable was built from, or null.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Module that declares TypeName, if any.
        /// </summary>
        public global::Engine.Scripting2.Maybe<global::Engine.Scripting2.Typing.Types.TypeNamespace> Module { get; set; }

        public abstract VariableType Type { get; }

        public abstract T Accept<T>(IWorkflowVariableVisitor<T> visitor);

        /// <summary>
        /// Only kinds that hold runtime data have an empty value; the design-time kinds throw.
        /// </summary>
        internal virtual ValueTask<Trinket> ToEmptyTrinket()
        {
            throw new NotSupportedException($"A {Type} variable has no empty value.");
        }

        public abstract WorkflowVariable CloneVariable();
    }
}
