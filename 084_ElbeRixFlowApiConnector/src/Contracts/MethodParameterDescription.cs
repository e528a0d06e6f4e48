/*
 * Describes one input or output parameter of a connector method as a serializable contract and
 * turns it, along with any nested members, into a workflow variable tree. The parameter's .NET
 * type is carried as an assembly-qualified name string, which is resolved to a Type again on every
 * assignment and falls back to object when resolution fails. GetAsWorkflowVariable recurses
 * through ComplexContents. It shares a list of visited safe type names and a TypeCollection across
 * the walk, so a record or table type met again becomes a reference to the registered definition
 * instead of being expanded again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true), KnownType(typeof(InputParameterDescription)), KnownType(typeof(OutputParamterDescription))]
    public class MethodParameterDescription : IExtensibleDataObject
    {
        private string identifier;
        internal bool IsUnresolved { get; set; }
        /// <summary>
        /// Stored type name that DotNetTypeName returns until a Type has been resolved; it starts
        /// as the assembly-qualified name of object.
        /// </summary>
        private string dotNetTypeName = typeof(object).AssemblyQualifiedName;
        private Type dotNetType = typeof(object);

        /// <summary>
        /// A null display name falls back to the raw, unsanitized identifier, and ComplexContents
        /// is never null after construction.
        /// </summary>
        protected MethodParameterDescription(string identifier, string displayName, WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents = null)
        {
            Arg.ThrowIfNullOrEmpty(identifier, "identifier");

            Identifier = identifier;
            DisplayName = displayName ?? identifier;
            Type = variableType;
            ComplexContents = complexContents ?? new List<MethodParameterDescription>();
        }

        [DataMember]
        public string DisplayName { get; set; }

        // Method Parameters (both input and output) can be of structured types in which case the
        // Identifier will be used as a prefix for all element names for the attributes of the structured types.
        [DataMember]
        public string Identifier
        {
            get => identifier;
            // Leading digits, and each run of characters other than letters, digits and
            // underscore, become one underscore, so "1st name" becomes "_st_name"; a null value
            // makes Regex.Replace throw.
            set => identifier = Regex.Replace(value, @"^[\d]+|[^0-9a-zA-Z_]+", "_", RegexOptions.Compiled);
        }

        [DataMember]
        public Guid? Id { get; set; }

        [DataMember]
        public WorkflowVariable.VariableType Type { get; set; }

        public Type DotNetType
        {
            get => dotNetType;
            // Any non-null Type marks the type as resolved, while assigning null leaves the flag
            // unchanged.
            set
            {
                dotNetType = value;
                if (dotNetType != null)
                    DotNetTypeResolved = true;
            }
        }

        [DataMember]
        public string DotNetTypeName
        {
            get
            {
                // Once resolved, the name comes from the Type itself, so it can differ from the
                // string that was assigned.
                if (DotNetTypeResolved)
                    return DotNetType.AssemblyQualifiedName;

                return dotNetTypeName;
            }
            set
            {
                dotNetTypeName = value;

                // An occurrence of System.Private.CoreLib after the first character is rewritten
                // to mscorlib before the name is resolved.
                if (dotNetTypeName.IndexOf("System.Private.CoreLib", StringComparison.OrdinalIgnoreCase) > 0)
                    dotNetTypeName = dotNetTypeName.Replace("System.Private.CoreLib", "mscorlib");

                // The first lookup does not throw; a null result moves on to the overload that
                // takes resolver callbacks.
                DotNetType = System.Type.GetType(dotNetTypeName, false);

                // if not resolved, try assembly resolvers
                if (DotNetType == null)
                    DotNetType = System.Type.GetType(dotNetTypeName, AssemblyResolver, ResolveInThisAssembly, false);

                // The object fallback must reset the flag afterwards, because the DotNetType
                // setter has just marked the non-null object type as resolved; with the flag
                // false, the getter keeps returning the stored string.
                if (DotNetType == null)
                {
                    DotNetType = typeof(object);
                    DotNetTypeResolved = false;
                }
                else
                {
                    DotNetTypeResolved = true;
                }
            }
        }

        [DataMember]
        public string DotNetTypeNameOfInnerType { get; set; }

        #region Type Resolvers
        // these type resolvers are needed for on-premise execution
        private System.Reflection.Assembly AssemblyResolver(AssemblyName assemblyName)
        {
            return null;
        }

        /// <summary>
        /// Tries the plain type name first, then the name qualified with the given assembly's full
        /// name; with a null assembly, a failed plain lookup gives null.
        /// </summary>
        private Type ResolveInThisAssembly(System.Reflection.Assembly assName, string typeName, bool caseSensitive)
        {
            return System.Type.GetType(typeName, false) ?? (assName == null ? null : System.Type.GetType(typeName + ", " + assName.FullName, false));
        }
        #endregion

        /// <summary>
        /// Starts false, so a fresh instance reports the stored name rather than a resolved Type.
        /// </summary>
        internal bool DotNetTypeResolved { get; private set; }

        [DataMember]
        public IList<MethodParameterDescription> ComplexContents { get; set; }

        public WorkflowVariable GetAsWorkflowVariable<T>() where T : MethodParameterDescription
        {
            // Accepts every node and leaves the visited list and type collection to be created by
            // the full overload.
            return GetAsWorkflowVariable<T>(p => true);
        }

        #region helpers
        /// <summary>
        /// Drops everything from the first comma on, then strips every character except letters,
        /// digits and underscore, so "System.Int32, mscorlib" gives "SystemInt32". A leading digit
        /// gets an underscore prefix only when the result is longer than one character.
        /// </summary>
        private static string ToSafeTypeName(string typeName)
        {
            // remove assembly name if any
            typeName = typeName.Split(',')[0];

            var safe = typeName;
            safe = Regex.Replace(safe, @"[^0-9a-zA-Z_]+", "");

            if (safe.Length > 1 && char.IsNumber(safe[0]))
                safe = "_" + safe;


            return safe;
        }
        #endregion

        public WorkflowVariable GetAsWorkflowVariable<T>(Func<T, bool> predicate, string name = null,
                                                         List<string> resolved = null,
                                                         TypeCollection typeCollection = null) where T : MethodParameterDescription
        {
            // This local function reads the resolved list and typeCollection captured from the
            // enclosing call, so it may only run after both have been given defaults below.
            List<WorkflowVariable> GetMembers()
            {
                var members = new List<WorkflowVariable>();

                foreach (var cc in ComplexContents)
                {
                    // Output members flagged as omitted produce no workflow member.
                    if (cc is OutputParamterDescription outputParamterDescription && outputParamterDescription.Omitted)
                    {
                        continue;
                    }

                    if (cc.Type == WorkflowVariable.VariableType.Simple)
                    {
                        // Simple members are converted without the shared visited list, since a
                        // simple variable registers nothing in the type collection; a null result
                        // means the predicate rejected the member.
                        var var = cc.GetAsWorkflowVariable<T>(predicate);

                        if (var != null)
                            members.Add(var);
                    }
                    else if (cc.Type == WorkflowVariable.VariableType.Table)
                    {
                        string memberSafeTypeName = null;
                        // A table member's type name comes from its element type when one is
                        // recorded, otherwise from the table's own type name.
                        if (cc.DotNetTypeNameOfInnerType == null)
                        {
                            memberSafeTypeName = ToSafeTypeName(cc.DotNetTypeName);
                        }
                        else
                        {
                            if (cc.DotNetType.IsArray)
                                memberSafeTypeName = ToSafeTypeName(cc.DotNetTypeNameOfInnerType);
                            else
                                memberSafeTypeName = ToSafeTypeName(cc.DotNetTypeNameOfInnerType);
                        }

                        // A type name already visited higher up the tree or earlier in the walk
                        // becomes a reference into typeCollection instead of being expanded again,
                        // which stops endless recursion on self-referencing types.
                        if (resolved.Any(t => t == memberSafeTypeName))
                        {
                            members.Add(new TableVariable(cc.Identifier, new DerivedComplexContents(typeCollection, memberSafeTypeName)));
                        }
                        else
                        {
                            var var = cc.GetAsWorkflowVariable<T>(predicate, null, resolved, typeCollection);
                            if (var != null)
                                members.Add(var);
                        }
                    }
                    else
                    {
                        // Every other member type is treated as a record and gets the same
                        // visited-name check as tables.
                        string memberSafeTypeName = ToSafeTypeName(cc.DotNetTypeName);
                        if (resolved.Any(t => t == memberSafeTypeName))
                        {
                            members.Add(new RecordVariable(cc.Identifier, new DerivedComplexContents(typeCollection, memberSafeTypeName)));
                        }
                        else
                        {
                            var var = cc.GetAsWorkflowVariable<T>(predicate, null, resolved, typeCollection);
                            if (var != null)
                                members.Add(var);
                        }
                    }
                }

                return members;
            }

            // A blank name falls back to the sanitized Identifier, which ToSafeTypeName then
            // strips further.
            if (string.IsNullOrWhiteSpace(name))
                name = Identifier;

            var safeTypeName = ToSafeTypeName(name);

            // The cast requires this node, and every nested node reached by recursion, to be a T;
            // a rejected node yields null and is left out of its parent's members.
            if (!predicate((T)this))
                return null;

            if (resolved == null)
                resolved = new List<string>();

            if (typeCollection == null)
                typeCollection = new TypeCollection();

            // Every untyped node would map to "SystemObject" (from System.Object), so each one
            // gets a unique generated record name and never matches another node.
            var safeDotNetName = ToSafeTypeName(DotNetTypeName);
            if (safeDotNetName == "SystemObject")
            {
                safeDotNetName = "Record_" + Guid.NewGuid().ToString("N");
            }
            // Registering the name before the members are built lets a nested member of the same
            // type be recognized as already visited.
            resolved.Add(safeDotNetName);
            switch (Type)
            {
                case WorkflowVariable.VariableType.Simple:
                    return new SimpleVariable(safeTypeName);


                case WorkflowVariable.VariableType.Record:
                    // The full record definition is stored once per type name, and the returned
                    // variable carries the parameter name and refers to that definition.
                    var r = new RecordVariable(safeDotNetName, GetMembers());
                    if (!typeCollection.ContainsType(safeDotNetName))
                        typeCollection.Add(r);

                    return new RecordVariable(safeTypeName,
                                              new DerivedComplexContents(typeCollection,
                                                                         safeDotNetName));

                case WorkflowVariable.VariableType.Table:
                    // Tables keep their members inline and also register those contents under the
                    // type name when no type of that name exists yet.
                    var t = new TableVariable(safeTypeName, GetMembers());
                    if (!typeCollection.ContainsType(safeDotNetName))
                        typeCollection.Add(safeDotNetName, t.ComplexContents);

                    return t;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Holds data members this contract does not know, so they survive a serialization round
        /// trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
