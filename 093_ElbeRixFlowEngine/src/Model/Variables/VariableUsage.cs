/*
 * Describes a reference to a workflow variable as a dotted path of member names plus the variable
 * type expected at its end. It resolves against a variable space, for the declared variable, or a
 * trinket space, for the runtime value. Usages come from the Simple, Table and Record factories or
 * the Parse family, including a "Type:Path" form whose type is matched ignoring case. Two usages
 * are equal when their types and every path segment match, and the hash comes from the
 * type-and-path text, so equal usages hash alike.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class VariableUsage
    {
        /// <summary>
        /// Creates a variable usage for a simple variable from a name/path string.
        /// </summary>
        /// <param name="nameOrPath"></param>
        public static VariableUsage Simple(string nameOrPath) => new VariableUsage(WorkflowVariable.VariableType.Simple, nameOrPath.Contains('.') ? nameOrPath.Split(PathSeparator) : nameOrPath.Yield<string>());
        /// <summary>
        /// Creates a variable usage for a table variable from a name/path string.
        /// </summary>
        /// <param name="nameOrPath"></param>
        public static VariableUsage Table(string nameOrPath) => new VariableUsage(WorkflowVariable.VariableType.Table, nameOrPath.Contains('.') ? nameOrPath.Split(PathSeparator) : nameOrPath.Yield<string>());
        /// <summary>
        /// Splits on '.' only when one is present, so "order.total" gives [order, total] and
        /// "order" gives [order]; an empty string becomes a single empty segment instead of
        /// throwing as Parse does.
        /// </summary>
        public static VariableUsage Record(string nameOrPath) => new VariableUsage(WorkflowVariable.VariableType.Record, nameOrPath.Contains('.') ? nameOrPath.Split(PathSeparator) : nameOrPath.Yield<string>());

        /// <summary>
        /// Copies the path into a list, so the usage keeps no lazy sequence; a null path throws and
        /// an empty one is rejected, so Path[0] always exists.
        /// </summary>
        public VariableUsage(WorkflowVariable.VariableType expectedType, IEnumerable<string> path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            ExpectedType = expectedType;
            Path = path.ToList();
            if (Path.Count == 0)
                throw new ArgumentException("The path must have at least one element");
        }

        /// <summary>
        /// Wraps the name as one segment without splitting, so a name containing '.' stays a single
        /// segment.
        /// </summary>
        public VariableUsage(WorkflowVariable.VariableType expectedType, string firstPathComponent)
            : this(expectedType, Enumerable.Repeat(firstPathComponent, 1))
        {}

        public override bool Equals(object obj)
        {
            var otherUsage = obj as VariableUsage;
            return otherUsage != null
                   && otherUsage.ExpectedType == ExpectedType
                   && otherUsage.Path.SequenceEqual(Path);
        }

        public override int GetHashCode()
        {
            // Uses the same text as ToTypeAndPathString, e.g. type Record with path [a, b] hashes
            // "Record:a.b".
            return ToTypeAndPathString().GetHashCode();
        }

        public override string ToString()
        {
            // Joins segments with '.', e.g. [order, total] gives "order.total"; the constructor
            // guarantees at least one element for Aggregate.
            return Path.Aggregate((sum, next) => $"{sum}{PathSeparator}{next}");
        }

        public string ToTypeAndPathString() => $"{ExpectedType}:{this}";
        public static char PathSeparator => '.';

        public static VariableUsage ParseWithType(string typeAndPath)
        {
            if (string.IsNullOrEmpty(typeAndPath))
                throw new ArgumentException("Argument 'typeAndPath' must not be null or empty.");

            // Splits at the first ':' only, e.g. "table:orders.lines" gives type Table, matched
            // ignoring case, and path [orders, lines].
            var split = typeAndPath.Split(new[] { ':' }, 2);
            if (split.Length != 2)
                throw new ArgumentException("Type/path value is of an incorrect format. Expected format 'Type:Path'.");

            if (!Enum.TryParse<WorkflowVariable.VariableType>(split[0], true, out var type))
                throw new ArgumentException($"Unknown variable type '{split[0]}'.");

            return Parse(split[1], type);
        }

        /// <summary>
        /// Returns null for null or empty text instead of throwing; any other text is parsed as
        /// Parse does.
        /// </summary>
        public static VariableUsage ParseOrNull(string path, WorkflowVariable.VariableType type)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            return Parse(path, type);
        }

        public static VariableUsage Parse(string path, WorkflowVariable.VariableType type)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Path must not be null or empty");

            // Splits on every '.', so "a..b" gives the three segments a, an empty string and b.
            return new VariableUsage(type, path.Split(PathSeparator));
        }

        public WorkflowVariable.VariableType ExpectedType { get; private set; }
        public bool IsSinglePathComponent => Path.Count == 1;
        public IReadOnlyList<string> Path { get; private set; }

        /// <summary>
        /// Safe because the constructor rejects empty paths.
        /// </summary>
        public string RootName => Path[0];

        /// <summary>
        /// A usage refers to one variable, the one at its root.
        /// </summary>
        public IEnumerable<string> AllSymbols => new[] { RootName };

        public bool CanResolveVariable(IVariableSpace variables)
        {
            return variables.CanResolve(this);
        }

        public WorkflowVariable ResolveVariable(IVariableSpace variables)
        {
            return variables.Resolve(this);
        }

        public T ResolveVariable<T>(IVariableSpace variables)
            where T : WorkflowVariable
        {
            return variables.Resolve<T>(this);
        }

        /// <summary>
        /// Checks before resolving, so a failed step or a final type other than ExpectedType gives
        /// null instead of an exception; a T that does not match the resolved class still throws
        /// InvalidCastException.
        /// </summary>
        public T TryResolveVariableOrNull<T>(IVariableSpace variables) where T : WorkflowVariable
        {
            if (variables.CanResolve(this))
                return (T) variables.Resolve(this);

            return null;
        }

        /// <summary>
        /// Retrieves the trinket in the given trinket space with this usage, if it is found.
        /// Neglecting to dispose the trinket resolved using this method may result in a resource leak.
        /// </summary>
        /// <param name="trinkets">The space to search in.</param>
        /// <returns>The resolved trinket.</returns>
        public async ValueTask<Trinket> ResolveTrinket(ITrinketSpace trinkets)
        {
            // Turns a null from ResolveTrinketOrNull into a TrinketResolveException, so callers
            // that can handle a missing value should call ResolveTrinketOrNull directly.
            return await this.ResolveTrinketOrNull(trinkets) ?? throw new TrinketResolveException("Cannot resolve trinket.");
        }

        public async ValueTask<TTrinket> ResolveTrinket<TTrinket>(ITrinketSpace trinkets) where TTrinket : Trinket
        {
            // Throws InvalidCastException when the trinket is of another class than TTrinket.
            return (TTrinket) await this.ResolveTrinket(trinkets);
        }

        public async ValueTask<Trinket> ResolveTrinketOrNull(ITrinketSpace trinkets)
        {
            if (trinkets == null)
                throw new ArgumentNullException(nameof (trinkets));
            // A missing root gives null; the root value comes back as a task and is awaited only
            // once found.
            if (!trinkets.TryRead(Path[0], out var nextTask))
                return null;

            Trinket next = await nextTask;

            // Steps through record trinkets by member name, e.g. [order, total] needs order to be
            // a RecordTrinket; a non-record before the last segment gives null.
            for (int i = 1; i < Path.Count; i++)
            {
                string member = Path[i];
                if (next is RecordTrinket recordTrinket)
                    next = recordTrinket[member];
                else
                    return null;
            }

            // The runtime value's type must equal ExpectedType, matching the type check CanResolve
            // makes on declared variables.
            if (next.VariableType != ExpectedType)
                return null;

            return next;
        }
    }
}
