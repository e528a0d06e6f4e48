/*
 * Holds the shared data of sub task templates that produce a table output variable. This data is
 * the output name and its column collection, the pills, the post blurbs, and the new and finished
 * text templates. All of it is set through the constructors, and derived templates read it when
 * they build runtime sub tasks. GetOutputVariable turns the name and columns into a table
 * variable. Pack nests the base template's packed data as the parent of its own container, and the
 * packed constructor reads that same shape back, handing the parent to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.UI; 
/// <summary>
/// Base class for errand templates that return an output variable. That means,
/// templates that change a variable.
/// </summary>
/// <seealso cref="ElbeRix.Flow.Engine.Model.UI.SubTaskTemplate" />
public abstract class OutputSubTaskTemplate : SubTaskTemplate
{
    private IEnumerable<LocalizedTemplateString> pills;
    private IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates;
            
    private string outputVariableName;
    /// <summary>
    /// Column definitions of the output table. They are packed as a variable schema and rebuilt
    /// from it when unpacking.
    /// </summary>
    private WorkflowVariableCollection workflowOutputVariables;
    private LocalizedTemplateString newTextTemplate;
    /// <summary>
    /// May be resolved with row values as well: the checklist template resolves it against each row
    /// chained with the workflow variables.
    /// </summary>
    private LocalizedTemplateString finishedSubTaskTextTemplate;

    public OutputSubTaskTemplate(LocalizedTemplateString text,
                                 Guid workflowVersion,
                                 string outputVariableName, WorkflowVariableCollection workflowOutputVariables,
                                 VariableMappingCollection startVariableMappings,
                                 string iconString,
                                 IEnumerable<LocalizedTemplateString> pills,
                                 IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates,
                                 LocalizedTemplateString newTextTemplate,
                                 LocalizedTemplateString finishedSubTaskTextTemplate)
        : base(text, workflowVersion, iconString, startVariableMappings)
    {
        this.OutputVariableName = outputVariableName;
        this.WorkflowOutputVariables = workflowOutputVariables;
        this.Pills = pills;
        this.PostBlurbTemplates = postBlurbTemplates;
        this.NewTextTemplate = newTextTemplate;
        this.FinishedSubTaskTextTemplate = finishedSubTaskTextTemplate;
    }

    public IEnumerable<LocalizedTemplateString> Pills { get => this.pills; private set => this.pills = value; }

    public IEnumerable<SubTaskItemBlurbTemplate> PostBlurbTemplates {  get => this.postBlurbTemplates; private set => this.postBlurbTemplates = value; }
    
    public string OutputVariableName { get => this.outputVariableName; private set => this.outputVariableName = value; }
    public WorkflowVariableCollection WorkflowOutputVariables { get => this.workflowOutputVariables; private set => this.workflowOutputVariables = value; }

    public LocalizedTemplateString NewTextTemplate { get => this.newTextTemplate; private set => this.newTextTemplate = value; }
    
    /// <summary>
    /// Template text that is rendered when the sub task has been finished.
    /// </summary>
    public LocalizedTemplateString FinishedSubTaskTextTemplate { get => this.finishedSubTaskTextTemplate; private set => this.finishedSubTaskTextTemplate = value; }

    /// <summary>
    /// The input collection is not consulted. The returned table variable is named
    /// OutputVariableName and uses WorkflowOutputVariables as its columns.
    /// </summary>
    public WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
    {
        return new TableVariable(OutputVariableName, WorkflowOutputVariables);
    }

    /// <summary>
    /// Declared with new, so it hides the base Pack instead of overriding it. Derived templates
    /// reach it through base.Pack and nest its result as the parent of their own container.
    /// </summary>
    protected new PackedOutputSubTaskTemplate Pack(PackingContext packingContext)
    {
        // Every pill and post blurb must implement ICanBePacked, because Cast throws
        // InvalidCastException for any element that does not. The columns are written with
        // VariableSchema.Create and read back with VariableSchema.Parse.
        return new PackedOutputSubTaskTemplate
        {
            OutputVariableName = OutputVariableName,
            WorkflowOutputVariables = VariableSchema.Create(this.WorkflowOutputVariables),
            Pills = Packer.PackMany(this.Pills.Cast<ICanBePacked>(), packingContext),
            PostBlurbs = Packer.PackMany(this.PostBlurbTemplates.Cast<ICanBePacked>(), packingContext),
            NewTextTemplate = packingContext.Pack(this.NewTextTemplate),
            FinishedSubTaskTextTemplate = packingContext.Pack(this.FinishedSubTaskTextTemplate),
        }.WithParent(base.Pack(packingContext));
    }

    /// <summary>
    /// Restores each value that Pack writes, with PostBlurbs feeding PostBlurbTemplates, so any
    /// field added to Pack needs a matching line here.
    /// </summary>
    public OutputSubTaskTemplate(PackedOutputSubTaskTemplate packed, PackingContext context) : base(packed.Parent, context)
    {
        OutputVariableName = packed.OutputVariableName;
        WorkflowOutputVariables = new WorkflowVariableCollection(VariableSchema.Parse(packed.WorkflowOutputVariables));
        Pills = Unpacker.UnpackMany<LocalizedTemplateString>(packed.Pills, context);
        PostBlurbTemplates = Unpacker.UnpackMany<SubTaskItemBlurbTemplate>(packed.PostBlurbs, context);
        NewTextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.NewTextTemplate, context);
        FinishedSubTaskTextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.FinishedSubTaskTextTemplate, context);
    }
}
