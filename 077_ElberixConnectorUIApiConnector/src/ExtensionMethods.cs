/*
 * Turns a ParameterMetadata tree into a matching tree of workflow variables: simple parameters
 * become SimpleWorkflowVariable, table parameters become TableWorkflowVariable and complex ones
 * become RecordWorkflowVariable, with children built by recursing through ComplexContents. A
 * predicate from the caller decides which parameters are kept, and rejected ones come back null
 * and are left out of their parent. During one walk, a shared list of resolved type names stops
 * endless recursion on types that refer to themselves. A shared dictionary records the first
 * variable built for each type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.UI.ApiConnector
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Reduces a .NET type name to letters, digits and underscores so it can serve as an
        /// identifier. For example, "System.Collections.Generic.List`1[[System.String, mscorlib]]"
        /// is cut at the comma to "System.Collections.Generic.List`1[[System.String" and then
        /// stripped to "SystemCollectionsGenericList1SystemString".
        /// </summary>
        private static string ToSafeTypeName(string typeName)
        {
            // Get rid of any assembly qualification after the first comma
            typeName = typeName.Split(',')[0];

            var safeTypeName = typeName;

            safeTypeName = System.Text.RegularExpressions.Regex.Replace(safeTypeName, "[^0-9a-zA-Z_]+", "");

            // A leading digit gets an underscore prefix, so "2Point" becomes "_2Point". A
            // one-character result is returned unchanged even when it is a digit.
            if (safeTypeName.Length > 1 && char.IsNumber(safeTypeName[0]))
            {
                safeTypeName = "_" + safeTypeName;
            }

            return safeTypeName;
        }

        /// <summary>
        /// Builds the variable for one parameter, using name in place of the parameter's own name
        /// when it is not blank. On the first call resolved and typeCollection are created, and
        /// they are then passed down so the whole walk shares them.
        /// </summary>
        public static WorkflowVariable GetAsWorkflowVariable(this ParameterMetadata parameter, Func<ParameterMetadata, bool> predicate, string name = null, List<string> resolved = null, Dictionary<string, WorkflowVariable> typeCollection = null)
        {
            // This local function reads parameter, predicate, resolved and typeCollection from the
            // enclosing call, so it must run only after resolved and typeCollection have been set
            // below.
            List<WorkflowVariable> GetMembers()
            {
                var members = new List<WorkflowVariable>();

                foreach (var complexContent in parameter.ComplexContents)
                {
                    // Simple children are built without resolved or typeCollection, so each of
                    // those calls creates fresh ones that nothing else reads.
                    if (complexContent.Type == VariableType.Simple)
                    {
                        var simpleVariable = GetAsWorkflowVariable(complexContent, predicate);

                        if (simpleVariable != null)
                        {
                            members.Add(simpleVariable);
                        }

                        continue;
                    }

                    if (complexContent.Type == VariableType.Table)
                    {
                        string smSafeTypeName = null;

                        // A table is keyed by its element type when one is given, so a table of a
                        // type that is already being built is caught by the check below.
                        if (complexContent.DotNetTypeNameOfInnerType == null)
                        {
                            smSafeTypeName = ToSafeTypeName(complexContent.DotNetTypeName);
                        }
                        else
                        {
                            smSafeTypeName = ToSafeTypeName(complexContent.DotNetTypeNameOfInnerType);
                        }

                        // Some type information has been resolved where recursion would be imminent
                        if (resolved.Any(t => t == smSafeTypeName))
                        {
                            // This stub carries only the name and type name and has no children,
                            // which ends the recursion. Because resolved is never cleared, the
                            // same happens for a type met earlier in a sibling branch, not only in
                            // an ancestor.
                            members.Add(new TableWorkflowVariable
                            {
                                Name = complexContent.Name,
                                TypeName = smSafeTypeName
                            });

                            continue;
                        }

                        var sm = GetAsWorkflowVariable(complexContent, predicate, resolved: resolved, typeCollection: typeCollection);

                        if (sm != null)
                        {
                            members.Add(sm);
                        }
                    }
                    else
                    {
                        var smSafeTypeName = ToSafeTypeName(complexContent.DotNetTypeName);

                        // Some type information has been resolved where recursion would be imminent
                        if (resolved.Any(t => t == smSafeTypeName))
                        {
                            var srw = new RecordWorkflowVariable
                            {
                                Name = complexContent.Name,
                                TypeName = smSafeTypeName
                            };

                            members.Add(srw);

                            continue;
                        }

                        var s = GetAsWorkflowVariable(complexContent, predicate, resolved: resolved, typeCollection: typeCollection);

                        if (s != null)
                        {
                            members.Add(s);
                        }
                    }
                }

                return members;
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                name = parameter.Name;
            }

            var safeName = ToSafeTypeName(name);

            // The predicate is checked before resolved is touched, so a rejected parameter leaves
            // no type name behind.
            if (!predicate.Invoke(parameter))
            {
                return null;
            }

            if (resolved == null)
            {
                resolved = new List<string>();
            }

            if (typeCollection == null)
            {
                typeCollection = new Dictionary<string, WorkflowVariable>();
            }

            var safeTypeName = ToSafeTypeName(parameter.DotNetTypeName);

            // Each System.Object parameter gets its own random record type name, so two such
            // parameters never share an entry in resolved or typeCollection.
            if (safeTypeName == "SystemObject")
            {
                safeTypeName = "Record_" + Guid.NewGuid().ToString("N");
            }

            // Keep track of the names of the types...
            resolved.Add(safeTypeName);

            switch (parameter.Type)
            {
                case VariableType.Simple:

                    return new SimpleWorkflowVariable
                    {
                        Name = safeName
                    };
                case VariableType.Table:

                    var t = new TableWorkflowVariable
                    {
                        Name = safeName,
                        Children = GetMembers()
                    };

                    // Only the first variable built for a given type name is stored; later ones
                    // with the same name are still returned but not recorded.
                    if (!typeCollection.ContainsKey(safeTypeName))
                    {
                        typeCollection.Add(safeTypeName, t);
                    }

                    return t;
                case VariableType.Complex:

                    // The record is named by parameter.Name itself, not by the name argument, and
                    // carries safeTypeName as its TypeName, which the table above does not set.
                    var r = new RecordWorkflowVariable
                    {
                        Name = parameter.Name,
                        Children = GetMembers(),
                        TypeName = safeTypeName
                    };

                    if (!typeCollection.ContainsKey(safeTypeName))
                    {
                        typeCollection.Add(safeTypeName, r);
                    }

                    return r;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
