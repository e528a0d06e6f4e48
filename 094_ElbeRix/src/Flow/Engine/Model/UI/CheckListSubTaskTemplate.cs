/*
 * Builds a runtime checklist sub task from a table variable. Create resolves the table named by
 * Source and builds the parent CheckListSubTask, with its texts resolved against the workflow
 * variables. It then attaches one errand per table row, produced by CreateCheckListItems. Each row
 * errand resolves its finished text and pre blurbs against that row's columns chained with the
 * workflow variables. Pack and the packed constructor form a round trip: they store this class's
 * four values next to the base class's packed data, which is nested as the parent container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.UI; 
public class CheckListSubTaskTemplate : OutputSubTaskTemplate, ICanBePacked
{

    /// <summary>
    /// Variable usage that must resolve to a TableTrinket, because Create casts the resolved
    /// trinket to that type and reads its rows.
    /// </summary>
    private VariableUsage source;
    private string currentRowName;
    /// <summary>
    /// Blurbs rendered once for every row errand. The base class's PostBlurbTemplates are rendered
    /// only once, for the parent.
    /// </summary>
    private IEnumerable<SubTaskItemBlurbTemplate> preBlurbTemplates;
    private bool allowAdd;

    public CheckListSubTaskTemplate(
#nullable disable
                                    LocalizedTemplateString text,
                                    IEnumerable<LocalizedTemplateString> pills,
                                    Guid workflowVersion,
                                    string outputVariableName,
                                    WorkflowVariableCollection outputVariables,
                                    string iconString,
                                    IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates,
                                    VariableMappingCollection startVariableMappings,
#nullable enable
                                    IEnumerable<SubTaskItemBlurbTemplate> preBlurbTemplates,
                                    bool allowAdd,
                                    LocalizedTemplateString? newTextTemplate,
                                    LocalizedTemplateString? finishedSubTaskTextTemplate,
                                    VariableUsage source, string currentRowName) : 
        base(text, workflowVersion, outputVariableName, outputVariables, startVariableMappings, iconString, pills, postBlurbTemplates, newTextTemplate, finishedSubTaskTextTemplate)
    {
        this.PreBlurbTemplates = preBlurbTemplates;
        this.AllowAdd = allowAdd;
        this.Source = source;
        this.CurrentRowName = currentRowName;
    }

    public VariableUsage Source { get => this.source; private set => this.source = value; }

    public string CurrentRowName { get => this.currentRowName; private set => this.currentRowName = value; }

    public IEnumerable<SubTaskItemBlurbTemplate> PreBlurbTemplates { get => this.preBlurbTemplates; private set => this.preBlurbTemplates = value; }

    public bool AllowAdd { get => this.allowAdd; private set => this.allowAdd = value; }
    
    /// <summary>
    /// Creates a concrete CheckListSubTask from this template.
    /// </summary>
    /// <param name="trinkets">Contains the current workflow variables</param>
    /// <param name="languageCode">The culture String that is used to select the right translations.
    /// e.g:  
    /// de-DE
    /// </param>
    public override SubTask Create(ITrinketSpace trinkets, String languageCode)
    {
        // get the tabletrinket that contains the data for the checklist
        TableTrinket? table = (TableTrinket)Source.ResolveTrinket(trinkets);
        
        IEnumerable<string> allNames = trinkets.Names.Union(table.FieldNames);
        TrinketDictionary strInvalidCombinedTrinkets = new TrinketDictionary(allNames.ToDictionary(x => x, x => (Trinket) new StringTrinket(String.Empty)));
        
        // The parent CheckListSubTask for the checklist items
        CheckListSubTask parent = new CheckListSubTask(this.Text.ResolveToString(trinkets, languageCode), IconString,
            Pills.Select(p => p.GetTranslationOrDefault(languageCode)),
            NewTextTemplate.ResolveToString(trinkets, languageCode),
            this.WorkflowVersion,
            WorkflowOutputVariables,
            OutputVariableName,
            PostBlurbTemplates.ToBlurbRuntimeList(languageCode),
            FinishedSubTaskTextTemplate.GetTranslationOrDefault(languageCode),
            Enumerable.Empty<CheckListSubTaskErrand>(),
            AllowAdd,
            CurrentRowName, StartVariableMappings);

        // The parent is built first with no items because every errand takes the parent as a
        // constructor argument. The errands are attached afterwards through SetItems.
        IEnumerable<CheckListSubTaskErrand> checkListItems = CreateCheckListItems(table, trinkets, languageCode, parent);

        parent.SetItems(checkListItems);
        
        return parent;
    }

    /// <summary>
    /// Creates the episodes for the given checklist.  
    /// </summary>
    /// <param name="table">Trinket containing the data of the datasource that will create the episodes</param>
    /// <param name="trinkets">Contains all workflow variables</param>
    /// <param name="parent">the CheckListSubTask the should asign as parent</param>
    private IEnumerable<CheckListSubTaskErrand> CreateCheckListItems(TableTrinket table, ITrinketSpace trinkets, String languageCode, CheckListSubTask parent)
    {
        using ITableTrinketReader reader = table.GetReader();
        // This method is an iterator, so nothing is read until the returned sequence is
        // enumerated. The reader stays open until that enumeration ends and is disposed with it,
        // and each new enumeration calls GetReader again and rereads the table.
        while (reader.Read())
        {
            // Each row becomes its own record trinket over the table's field names. It is wrapped
            // as a trinket space so templates can address its columns.
            RecordTrinket recordTrinket = reader.ToRecordTrinket(table.FieldNames);
            ITrinketSpace tables = recordTrinket.ToTrinketSpace();
            // The row space is passed ahead of the workflow variables, so templates resolved
            // against the combined space can use both the current row's columns and the workflow's
            // variables.
            ChainedTrinketSpace combinedTrinketSpace = new ChainedTrinketSpace(tables, trinkets);

            // The finished text is resolved against the row and workflow variables together, so it
            // can refer to columns and workflow variables.
            String completeString = this.FinishedSubTaskTextTemplate.ResolveToString(combinedTrinketSpace, languageCode);
            // Title and value of each pre blurb are resolved per row, so a table of three rows
            // gives three errands, each with its own rendered blurbs. The Select is lazy and runs
            // when an errand's blurbs are enumerated.
            IEnumerable<SubworkflowErrandBlurb> renderedBlurbs = PreBlurbTemplates.Select(bt => new SubworkflowErrandBlurb(bt.Title.ResolveToString(combinedTrinketSpace, languageCode), bt.Value.ResolveToString(combinedTrinketSpace, languageCode)));
            yield return new CheckListSubTaskErrand(completeString, renderedBlurbs, recordTrinket, parent);
        }
    }

    /// <summary>
    /// Packs only the values this class adds. base.Pack supplies the output sub task data, which
    /// becomes the parent of the returned container.
    /// </summary>
    public PackingContainer Pack(PackingContext packingContext)
    {
        // Source is written as a type and path string, and the packed constructor reads it back
        // with VariableUsage.ParseWithType, so the two formats have to stay matched.
        return new PackedCheckListSubTaskTemplate()
        {
            PreBlurbTemplates = Packer.PackMany(this.PreBlurbTemplates.Cast<ICanBePacked>(), packingContext),
            AllowAdd = this.AllowAdd,
            Source = this.Source.ToTypeAndPathString(),
            CurrentRowName = this.CurrentRowName,
        }.WithParent(base.Pack(packingContext));
    }

    /// <summary>
    /// Rebuilds the template from Pack's output. The parent container goes to the base constructor,
    /// and the values this class adds are restored here.
    /// </summary>
    public CheckListSubTaskTemplate(PackedCheckListSubTaskTemplate packed, PackingContext context) : base(packed.Parent, context)
    {
        PreBlurbTemplates = Unpacker.UnpackMany<SubTaskItemBlurbTemplate>(packed.PreBlurbTemplates, context);
        AllowAdd = packed.AllowAdd;
        Source = VariableUsage.ParseWithType(packed.Source);
        CurrentRowName = packed.CurrentRowName;
    }
}
