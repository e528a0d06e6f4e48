/*
 * Describes how a workflow variable, and for records and tables each of its members, is filled
 * from an expression. It does this as a tree of mappings that ToExpression turns into one
 * expression string. A record without its own expression becomes a bracketed member list built
 * from its children, and a table with both an expression and children becomes a map over that
 * expression. FromWorkflowVariable builds an empty tree from a variable's structure, and
 * GetOrNewMapping finds or adds children by name. Pack and the unpacking constructor carry the
 * tree through the packing framework.
 */
using System.Linq;
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Machine;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class VariableMapping : ICanBePacked
    {
        public string VariableName { get; set; }

        public WorkflowVariable.VariableType VariableType { get; set; }

        /// <summary>
        /// If VariableType is Record: Optional, given an empty value MappingExpression is constructed from
        /// child mappings expressions.
        /// Otherwise: Expression to be evaluated in parent scope and stored with variable name in out-trinket.
        /// </summary>
        public string MappingExpression { get; set; }
        /// <summary>
        /// Child mappings for record or table members; the constructors set it to a list, and
        /// object initialisers may replace it.
        /// </summary>
        public System.Collections.Generic.List<VariableMapping> Childs { get; set; }

        public string DisplayName { get; set; }

        public VariableMapping()
        {
            Childs = new System.Collections.Generic.List<VariableMapping>();
        }

        /// <summary>
        /// Recurses through the children via GetChildMemberList, so each child's own type decides
        /// its part of the result. Any VariableType other than Simple, Record or Table throws
        /// NotImplementedException.
        /// </summary>
        public virtual string ToExpression()
        {
            switch (VariableType)
            {
                case WorkflowVariable.VariableType.Simple:
                    return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;

                case WorkflowVariable.VariableType.Record:
                    // The child list is used only when there are children and no expression is
                    // given; a non-blank expression always wins over the children.
                    if (Childs != null && Childs.Any() && System.StringAssistant.IsNullOrWhiteSpace(MappingExpression))
                    {
                        return GetChildMemberList();
                    }
                    else
                    {
                        return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
                    }

                case WorkflowVariable.VariableType.Table:
                    // The map form is chosen only when MappingExpression is not blank, so the source
                    // part comes from parsing that expression.
                    if (Childs != null && Childs.Any() && !System.StringAssistant.IsNullOrWhiteSpace(MappingExpression))
                    {
                        return string.Format("map {0} as {1}", TemplateString.Parse(MappingExpression).ToSingleExpression().Code, GetChildMemberList());
                    }
                    else
                    {
                        return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
                    }

                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Joins the children as name: expression pairs, e.g. children a and b with expressions E1
        /// and E2 give [a: E1, b: E2]; for a Table this list follows "as" in the map form.
        /// </summary>
        private string GetChildMemberList()
        {
            return string.Format("[{0}]", string.Join(", ", Childs.Select(m => m.VariableName + ": " + m.ToExpression()).ToArray()));
        }

        /// <summary>
        /// Takes the first child whose name matches exactly, case-sensitive. When none matches, a
        /// new mapping of the given type with no expression is appended and returned, so the type
        /// argument has no effect on an existing child.
        /// </summary>
        public VariableMapping GetOrNewMapping(string name, WorkflowVariable.VariableType type)
        {
            return Childs.FirstOrDefault(m => m.VariableName.Equals(name)) ?? NewMapping(name, type);
        }

        private VariableMapping NewMapping(string name, WorkflowVariable.VariableType type)
        {
            VariableMapping mapping = new VariableMapping { VariableName = name, VariableType = type };
            Childs.Add(mapping);
            return mapping;
        }

        /// <summary>
        /// Packs the name, the type as its enum member name, the expression and all children
        /// recursively.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedVariableMappingTemplate
            {
                VariableName = new PackedString(VariableName),
                VariableType = new PackedString(VariableType.ToString()),
                MappingExpression = MappingExpression,
                Childs = Packer.PackMany(Childs.Cast<ICanBePacked>(), packingContext)
            };
        }

        public VariableMapping(PackedVariableMappingTemplate packed, PackingContext packingContext)
        {
            VariableName = packed.VariableName.Value;
            // Parsing is case-sensitive, so the stored type text must equal a member name exactly,
            // otherwise Enum.Parse throws.
            VariableType = (WorkflowVariable.VariableType)System.Enum.Parse(typeof(WorkflowVariable.VariableType), packed.VariableType.Value, false);
            MappingExpression = packed.MappingExpression;
            Childs = Unpacker.UnpackMany<VariableMapping>(packed.Childs, packingContext).ToList();
        }

        /// <summary>
        /// Mirrors the variable's structure with no expressions set: records and tables get one
        /// child per member, built recursively, simple variables become leaves, and any other type
        /// yields null.
        /// </summary>
        public static VariableMapping FromWorkflowVariable(WorkflowVariable variable)
        {
            switch (variable.Type)
            {
                case WorkflowVariable.VariableType.Record:
                    return
                        new VariableMapping
                        {
                            VariableName = variable.Name,
                            VariableType = variable.Type,
                            Childs = variable.AsRecord().Members.Select(v => FromWorkflowVariable(v.Value)).ToList()
                        };
                case WorkflowVariable.VariableType.Table:
                    return
                        new VariableMapping
                        {
                            VariableName = variable.Name,
                            VariableType = variable.Type,
                            Childs = variable.AsTable().Members.Select(v => FromWorkflowVariable(v.Value)).ToList()
                        };
                case WorkflowVariable.VariableType.Simple:
                    return
                        new VariableMapping
                        {
                            VariableName = variable.Name,
                            VariableType = variable.Type
                        };
                default:
                    return null;
            }
        }
    }
}
