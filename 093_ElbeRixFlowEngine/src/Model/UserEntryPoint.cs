/*
 * A workflow entry point through which a user starts the workflow. It holds a list of role names,
 * an optional start-parameter collection, and a flag for whether a start without parameters is
 * allowed. The shorter constructors default to no roles, no parameters and parameterless start
 * allowed. Packing stores the roles, the flag and a schema created from the parameters. The packed
 * constructor always builds a fresh parameter collection by parsing that schema, while the
 * container constructor takes its values as given.
 */
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model
{
    public class UserEntryPoint : WorkflowEntryPoint, ICanBePacked, ITypeConvertable
    {
        private readonly List<string> roles;
        private readonly WorkflowVariableCollection startParameters;

        public UserEntryPoint(Workflow workflow, IEnumerable<string> roles,
            WorkflowVariableCollection? startParameters, bool allowEmptyStartParameters)
            : base(workflow)
        {
            // A null roles argument becomes an empty list. The sequence is copied into a new list,
            // so later changes to the caller's source do not show here.
            this.roles = (roles ?? Enumerable.Empty<string>()).ToList();
            this.startParameters = startParameters;
            AllowParameterlessStart = allowEmptyStartParameters;
        }

        public UserEntryPoint(Workflow workflow, IEnumerable<string> roles)
            : this(workflow, roles, null, true)
        {
        }

        public UserEntryPoint(Workflow workflow)
            : this(workflow, null, null, true)
        {
        }

        /// <summary>
        /// Returns the field as is, which is null when the direct constructor was given no
        /// parameters.
        /// </summary>
        public IVariableSpace StartParameters => startParameters;

        /// <summary>
        /// With no start parameters, no names are reported. Otherwise each parameter's name counts
        /// as a used variable.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => startParameters?.Select(p => p.Name) ??
                                                                         Enumerable.Empty<string>();

        public string SwimlaneIdentityOrNull => Lane.Identity.ToString();

        public IEnumerable<string> Roles => roles;

        public bool AllowParameterlessStart { get; private set; }

        public PackingContainer Pack(PackingContext packingContext) =>
            new Packed.PackedUserEntryPoint
            {
                Roles = roles,
                AllowParameterlessStart = AllowParameterlessStart,
                StartParameterSchema = VariableSchema.Create(startParameters)
            }.WithParent(PackWorkflowEntryPoint(packingContext));

        public UserEntryPoint(PackedUserEntryPoint packed, PackingContext context)
            : base(packed.Parent, context)
        {
            // Null roles in the packed form become an empty list, and a new collection is always
            // created from the schema, so StartParameters is non-null after this constructor.
            roles = packed.Roles ?? new List<string>();
            startParameters = new WorkflowVariableCollection(VariableSchema.Parse(packed.StartParameterSchema));
            AllowParameterlessStart = packed.AllowParameterlessStart;
        }


        public UserEntryPoint(UserEntryPointContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            // Roles and parameters are taken from the container without null checks.
            roles = container.Roles;
            startParameters = container.StartParameters;
            AllowParameterlessStart = container.AllowParameterlessStart;
        }
    }
}
