/*
 * Describes a reference to a variable as an expected type plus a path of names, so
 * "customer.history" becomes ["customer", "history"]. Usages come from the factory methods or from
 * parsing strings, and are compared by path and type. They resolve either against a variable
 * space, through the CanResolve and Resolve extensions, or against a trinket space by walking
 * record trinkets one field at a time. Resolving fails if the root name is missing, if a step
 * before the last is not a record, or if the final type differs from ExpectedType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Core.Expansion;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Resources;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Represents a use of a variable in a workflow, but not the variable itself (the usage is relative to a variable space).
    /// </summary>
    /// <remarks>
    /// Some examples of usages:
    /// - "x"
    /// - "new_order"
    /// - "customer.history"
    /// </remarks>
    public class VariableUsage
    {
        /// <summary>
        /// A name with a dot is split into a path, so "a.b" gives ["a", "b"]; any other name
        /// becomes a one-element path. A null name throws when Contains is called on it.
        /// </summary>
        public static VariableUsage Simple(string nameOrPath)
        {
            return new VariableUsage(VariableType.Simple,
                                     nameOrPath.Contains(".") ? nameOrPath.Split('.') : nameOrPath.Yield());
        }

        public static VariableUsage Table(string nameOrPath)
        {
            return new VariableUsage(VariableType.Table,
                                     nameOrPath.Contains(".") ? nameOrPath.Split('.') : nameOrPath.Yield());
        }

        public static VariableUsage Record(string nameOrPath)
        {
            return new VariableUsage(VariableType.Record,
                                     nameOrPath.Contains(".") ? nameOrPath.Split('.') : nameOrPath.Yield());
        }

        public VariableType ExpectedType { get; private set; } 
        public IList<string> Path { get; private set; }

        /// <summary>
        /// The path is copied into a list. An empty path is rejected because RootName, ToString and
        /// resolution all read the first element.
        /// </summary>
        public VariableUsage(VariableType expectedType, IEnumerable<string> path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            if (!path.Any())
                throw new ArgumentException("The path must have at least one element");

            ExpectedType = expectedType;
            Path = path.ToList();
        }


        public VariableUsage(VariableType expectedType, string firstPathComponent)
            : this(expectedType, Enumerable.Repeat(firstPathComponent, 1))
        {
        }


        /// <summary>
        /// Paths must match element by element and in the same order, and the expected types must
        /// also be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as VariableUsage;
            if (other != null)
                return other.Path.SequenceEqual(Path) &&
                    other.ExpectedType == ExpectedType;
            return false;
        }

        /// <summary>
        /// Hashes the "Type:path" string, so usages that are equal by Equals also get equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return ToTypeAndPathString().GetHashCode();
        }

        public override string ToString()
        {
            // Joins the path elements with the separator. A one-element path is returned
            // unchanged.
            return Path.Aggregate((sum, next) => sum + PathSeparator + next);
        }

        public string ToTypeAndPathString()
        {
            return ExpectedType + ":" + ToString();
        }

        public static char PathSeparator { get { return '.'; } }


        /// <summary>
        /// The text before the first colon is parsed case-insensitively as a VariableType name, and
        /// the text after the last colon is the path. For example, "record:customer.history" gives
        /// Record with ["customer", "history"]. Enum.Parse throws if the type name is unknown.
        /// </summary>
        public static VariableUsage ParseWithType(string typeAndPath)
        {
            if (string.IsNullOrEmpty(typeAndPath))
                throw new ArgumentException("Argument 'typeAndPath' must not be null or empty");

            if (!typeAndPath.Contains(":"))
                throw new ArgumentException("Type/path value is of an incorrect format");

            var parts = typeAndPath.Split(':');
            var variableType = (VariableType) Enum.Parse(typeof (VariableType), parts.First(), true);
            var path = parts.Last();
            return Parse(path, variableType);
        }

        /// <summary>
        /// Returns null for a null or empty path instead of throwing as Parse does.
        /// </summary>
        public static VariableUsage ParseOrNull(string path, VariableType type)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            return Parse(path, type);
        }

        public static VariableUsage Parse(string path, VariableType type)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Path must not be null or empty");
            return new VariableUsage(type, path.Split('.'));
        }

        /// <summary>
        /// The child takes the expected type passed in, not this usage's type.
        /// </summary>
        public VariableUsage Child(string fieldName, VariableType type)
        {
            return new VariableUsage(type, Path.And(fieldName));
        }

        public bool IsSinglePathComponent { get { return Path.Count == 1; } }

        public string RootName { get { return Path.First(); } }

        public bool CanResolveVariable(IVariableSpace variables)
        {
            return variables.CanResolve(this);
        }

        /// <summary>
        /// Returns the variable this usage refers to 
        /// </summary>
        public WorkflowVariable ResolveVariable(IVariableSpace variables)
        {
            return variables.Resolve(this);
        }

        public T ResolveVariable<T>(IVariableSpace variables) where T : WorkflowVariable
        {
            return variables.Resolve<T>(this);
        }

        /// <summary>
        /// CanResolve checks only names and VariableType, so the cast to T can still throw if the
        /// variable is of another class.
        /// </summary>
        public T TryResolveVariableOrNull<T>(IVariableSpace variables) where T : WorkflowVariable
        {
            if (variables.CanResolve(this))
                return (T) variables.Resolve(this);
            return null;
        }

        /// <summary>
        /// True exactly when ResolveTrinketOrNull finds a value.
        /// </summary>
        public bool CanResolveTrinket(ITrinketSpace trinkets)
        {
            return ResolveTrinketOrNull(trinkets) != null;
        }

        public Trinket ResolveTrinket(ITrinketSpace trinkets)
        {
            var value = ResolveTrinketOrNull(trinkets);
            if (value == null)
                throw new TrinketResolveException("Cannot resolve trinket.");
            return value;
        }

        public TTrinket ResolveTrinket<TTrinket>(ITrinketSpace trinkets) where TTrinket : Trinket
        {
            return (TTrinket)ResolveTrinket(trinkets);
        }

        /// <summary>
        /// For ["customer", "history"], the code reads the "customer" trinket and then indexes it
        /// by "history". It returns null if the root is absent or if a step before the last is not
        /// a RecordTrinket.
        /// </summary>
        public Trinket ResolveTrinketOrNull(ITrinketSpace trinkets)
        {
            if (trinkets == null)
                throw new ArgumentNullException("trinkets");

            if (!trinkets.Contains(Path.First()))
                return null;

            var value = trinkets.Read(Path.First());
            foreach (var fieldName in Path.Skip(1))
            {
                if (value is RecordTrinket)
                    value = ((RecordTrinket)value)[fieldName];
                else
                    return null;
            }

            // The value found must also carry the expected variable type; otherwise the result is
            // null rather than a value of the wrong kind.
            if (value.VariableType != ExpectedType)
                return null;

            return value;
        }
    }
}
