/*
 * Describes how one workflow variable gets its value, as a tree node holding a name, a kind
 * (simple, record or table), an optional template expression and child mappings for members.
 * ToExpression turns the tree into a single script expression string by recursing through
 * GetChildMemberList. Pack and the constructor that takes a packed template convert the whole tree
 * to and from its packed form. FromWorkflowVariable builds a tree that mirrors a variable's
 * members but sets no expressions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;


namespace ElbeRix.Flow.Engine.Runtime
{
    public class VariableMapping : ICanBePacked, ITypeConvertable
    {
        public string VariableName
        { get; set; }
        public WorkflowVariable.VariableType VariableType
        { get; set; }
        public string MappingExpression
        { get; set; }
        /// <summary>
        /// Member mappings of a record or table; every constructor sets this to a list, so the
        /// Simple case of FromWorkflowVariable keeps an empty one.
        /// </summary>
        public List<VariableMapping> Childs
        { get; set; }

        public string DisplayName { get; set; }
        public VariableMapping()
        {
            this.Childs = new List<VariableMapping>();
        }

        /// <summary>
        /// Simple variables always use their own expression, and records and tables fall back to it
        /// when the branch rules below do not apply.
        /// </summary>
        public virtual string ToExpression()
        {
            switch (VariableType)
            {
                case WorkflowVariable.VariableType.Simple:
                    return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
                case WorkflowVariable.VariableType.Record:
                    // A record's own non-blank expression wins over its members; only a blank
                    // expression with at least one member builds a member list instead.
                    if (Childs != null && Childs.Any() && string.IsNullOrWhiteSpace(MappingExpression))
                    {
                        return this.GetChildMemberList();
                    }
                    return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
                case WorkflowVariable.VariableType.Table:
                    // A table with members and an expression of its own becomes "map <expr> as
                    // [member: expr, ...]".
                    if (Childs != null && Childs.Any() && !string.IsNullOrWhiteSpace(MappingExpression))
                    {
                        return "map " + TemplateString.Parse(MappingExpression).ToSingleExpression().Code + " as " + this.GetChildMemberList();
                    }
                    return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
                default:
                    // Any VariableType value outside the three handled kinds throws here, and
                    // through GetChildMemberList the same goes for any child.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Produces "[name: expr, ...]" in Childs order, calling each child's ToExpression, so
        /// nested records and tables expand recursively. For example, members a and b give "[a:
        /// &lt;a's expression&gt;, b: &lt;b's expression&gt;]".
        /// </summary>
        private string GetChildMemberList()
        {
            return "[" + string.Join(", ", Childs.Select(m => m.VariableName + ": " + m.ToExpression()).ToArray()) + "]";
        }

        /// <summary>
        /// Matches names with case-sensitive ordinal equality and appends a new child only when
        /// none matches, so repeated calls with one name return the same instance. The type
        /// argument is ignored when a match exists.
        /// </summary>
        public VariableMapping GetOrNewMapping(string name, WorkflowVariable.VariableType type)
        {
            return this.Childs.FirstOrDefault(m => m.VariableName.Equals(name)) ?? this.NewMapping(name, type);
        }

        private VariableMapping NewMapping(string name, WorkflowVariable.VariableType type)
        {
            var newMapping = new VariableMapping()
            {
                VariableName = name,
                VariableType = type,
            };
            Childs.Add(newMapping);
            return newMapping;
        }




        /// <summary>
        /// The enum is stored by its name, which the packed-template constructor reverses with
        /// Enum.Parse, and the children are packed recursively.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedVariableMappingTemplate()
            {
                VariableName = new PackedString(VariableName),
                VariableType = new PackedString(VariableType.ToString()),
                MappingExpression = (PackedString)MappingExpression,
                Childs = Childs.Cast<ICanBePacked>().PackMany(packingContext)
            };
        }

        public VariableMapping(PackedVariableMappingTemplate packed, PackingContext packingContext)
        {
            VariableName = packed.VariableName.Value;
            // Enum.Parse throws when the stored name is not a member of VariableType.
            VariableType = (WorkflowVariable.VariableType)Enum.Parse(typeof(WorkflowVariable.VariableType), packed.VariableType.Value);
            MappingExpression = (string)packed.MappingExpression;
            Childs = packed.Childs.UnpackMany<VariableMapping>(packingContext).ToList();
        }

        /// <summary>
        /// The resulting tree has names and types only and no MappingExpression, ready for
        /// GetOrNewMapping or editing. Record and table members recurse, and any other type yields
        /// null.
        /// </summary>
        public static VariableMapping FromWorkflowVariable(WorkflowVariable variable)
        {
            switch (variable.Type)
            {
                case WorkflowVariable.VariableType.Record:
                    var record = variable.AsRecord();
                    return new VariableMapping()
                    {
                        VariableName = variable.Name,
                        VariableType = variable.Type,
                        Childs = record.Members.Select(v => VariableMapping.FromWorkflowVariable(v.Value)).ToList()
                    };
                case WorkflowVariable.VariableType.Table:
                    var table = variable.AsTable();
                    return new VariableMapping()
                    {
                        VariableName = variable.Name,
                        VariableType = variable.Type,
                        Childs = table.Members.Select(v => VariableMapping.FromWorkflowVariable(v.Value)).ToList()
                    };
                case WorkflowVariable.VariableType.Simple:
                    return new VariableMapping()
                    {
                        VariableName = variable.Name,
                        VariableType = variable.Type,
                        
                    };
                default:
                    return null;
            }
        }
    }
}
