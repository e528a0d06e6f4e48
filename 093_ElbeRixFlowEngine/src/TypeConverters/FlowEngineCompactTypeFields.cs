/*
 * Maps a fixed list of engine model, runtime, UI and text types to name strings, built once in the
 * static constructor and then frozen for fast read-only lookup. Register chooses each name: the
 * simple type name when the full name starts with elberix in any letter case, otherwise the full
 * name. Lookup is by exact Type, so a subclass gets no entry through its base class, and a type
 * left out of the list has no entry at all.
 */
using System.Collections.Frozen;
using System.Runtime.CompilerServices;

namespace ElbeRix.Flow.Engine.TypeConverters;

/// <summary>
/// Holds no state apart from TypeFields, so there is nothing to construct or dispose; callers only
/// read the map.
/// </summary>
public static class FlowEngineCompactTypeFields
{
    /// <summary>
    /// Assigned only in the static constructor; readers get the frozen copy, which cannot change
    /// after that.
    /// </summary>
    public static FrozenDictionary<Type, string> TypeFields { get; }

    /// <summary>
    /// Runs once, before the first access to TypeFields. If any Register call throws, for example
    /// because a type is listed twice, the type initializer fails and every later access to this
    /// class throws TypeInitializationException.
    /// </summary>
    static FlowEngineCompactTypeFields()
    {
        // Mutable builder used only inside the static constructor; its contents go into TypeFields
        // at the end and it is not kept.
        var dictionary = new Dictionary<Type, string>();

        // The order of these calls does not affect lookups, since the result is keyed by Type;
        // what matters is that no type appears twice.
        Register(dictionary, typeof (Runtime.Data.Treasure));
        Register(dictionary, typeof (Text.TemplateString));
        Register(dictionary, typeof (Text.LocalizedTemplateString));
        Register(dictionary, typeof (Model.AssertionStep));
        Register(dictionary, typeof (Model.EventStep));
        Register(dictionary, typeof (Model.Triggers.TimerTriggerConfiguration));
        Register(dictionary, typeof (Model.Triggers.BtleTriggerConfiguration));
        Register(dictionary, typeof (Model.ModuleProvider));
        Register(dictionary, typeof (Model.Triggers.ScannerTriggerConfiguration));
        Register(dictionary, typeof (Model.ScriptStep));
        Register(dictionary, typeof (Runtime.UserStepSouvenir));
        Register(dictionary, typeof (Model.HandoverStep));
        Register(dictionary, typeof (Runtime.State.UserStepRestingState));
        Register(dictionary, typeof (Runtime.State.EndOfWorkflowRestingState));
        Register(dictionary, typeof (Runtime.State.InitialRestingState));
        Register(dictionary, typeof (Model.TableStep));
        Register(dictionary, typeof (Model.Machine.TaskParameterTemplate));
        Register(dictionary, typeof (Model.MachineStep));
        Register(dictionary, typeof (Runtime.UI.CameraInputItem));
        Register(dictionary, typeof (Runtime.UI.CheckBoxItem));
        Register(dictionary, typeof (Runtime.UI.ButtonItem));
        Register(dictionary, typeof (Runtime.UI.DatePickerItem));
        Register(dictionary, typeof (Runtime.UI.FileGalleryItem));
        Register(dictionary, typeof (Model.UserEntryPoint));
        Register(dictionary, typeof (Model.PinnedStep));
        Register(dictionary, typeof (Model.CheckpointStep));
        Register(dictionary, typeof (Runtime.VariableMapping));
        Register(dictionary, typeof (Model.ComponentStep));
        Register(dictionary, typeof (Model.Assignment));
        Register(dictionary, typeof (Model.AssignmentStep));
        Register(dictionary, typeof (Model.EndStep));
        Register(dictionary, typeof (Model.SplitStep));
        Register(dictionary, typeof (Model.DecisionStepConnection));
        Register(dictionary, typeof (Runtime.UI.HeaderItem));
        Register(dictionary, typeof (Runtime.UI.LinkItem));
        Register(dictionary, typeof (Runtime.UI.StaticTextItem));
        Register(dictionary, typeof (Runtime.UI.TimePickerItem));
        Register(dictionary, typeof (Runtime.UI.SignatureItem));
        Register(dictionary, typeof (Model.DecisionStep));
        Register(dictionary, typeof (Model.UserStepConnection));
        Register(dictionary, typeof (Model.UserStepSouvenirBlurbTemplate));
        Register(dictionary, typeof (Model.UserStepSouvenirTemplate));
        Register(dictionary, typeof (Model.UserStep));
        // Step instance types sit beside their Model step types as separate keys, e.g.
        // Model.AssertionStep and Runtime.Step.AssertionStepInstance each have their own entry.
        Register(dictionary, typeof (Runtime.Step.AssertionStepInstance));
        Register(dictionary, typeof (Runtime.Step.ComponentStepInstance));
        Register(dictionary, typeof (Runtime.Step.ComponentExitStepInstance));
        Register(dictionary, typeof (Model.PreloadResourceConfiguration));
        Register(dictionary, typeof (Model.Lane));
        Register(dictionary, typeof (Model.PublicPropertyTemplate));
        Register(dictionary, typeof (Model.Workflow));
        Register(dictionary, typeof (Model.InboxItemConfiguration));
        Register(dictionary, typeof (Runtime.Step.UserStepExit));
        Register(dictionary, typeof (Runtime.Step.UserStepInstance));
        // Model.UI item templates and their Runtime.UI items are separate keys, e.g.
        // HeaderItemTemplate here and HeaderItem above, so both must be listed.
        Register(dictionary, typeof (Model.UI.HeaderItemTemplate));
        Register(dictionary, typeof (Model.UI.ImageSelectionItemTemplate));
        Register(dictionary, typeof (Model.UI.BinaryOptionInputItemTemplate));
        Register(dictionary, typeof (Model.UI.CameraInputItemTemplate));
        Register(dictionary, typeof (Model.UI.CheckBoxItemTemplate));
        Register(dictionary, typeof (Model.UI.DatePickerItemTemplate));
        Register(dictionary, typeof (Model.UI.FileGalleryItemTemplate));
        // Contained types such as rows and row groups get their own entries; listing the item that
        // holds them does not cover the types inside it.
        Register(dictionary, typeof (Runtime.UI.FileReferenceRowGroup));
        Register(dictionary, typeof (Runtime.UI.FileReferenceRow));
        Register(dictionary, typeof (Model.UI.SubTaskItemBlurbTemplate));
        Register(dictionary, typeof (Model.UI.Grid.ComputedColumnTemplate));
        Register(dictionary, typeof (Model.UI.Grid.CheckboxColumnTemplate));
        Register(dictionary, typeof (Model.UI.Grid.NumericColumnTemplate));
        Register(dictionary, typeof (Model.UI.Grid.TextColumnTemplate));
        Register(dictionary, typeof (Model.UI.Grid.ValueListColumnTemplate));
        Register(dictionary, typeof (Runtime.UI.TextInputItem));
        Register(dictionary, typeof (Runtime.UI.VerbSubTask));
        Register(dictionary, typeof (Runtime.UI.MenuSelectionItem));
        Register(dictionary, typeof (Runtime.UI.ListPresentationItem));
        Register(dictionary, typeof (Runtime.UI.NonSelectableListRow));
        Register(dictionary, typeof (Runtime.UI.SelectableListRow));
        Register(dictionary, typeof (Runtime.Step.EntryPointInstance));
        Register(dictionary, typeof (Runtime.Step.EndStepInstance));
        Register(dictionary, typeof (Runtime.Step.AssignmentStepInstance));
        Register(dictionary, typeof (Runtime.Step.HandoverStepInstance));
        Register(dictionary, typeof (Runtime.Step.CheckpointStepInstance));
        Register(dictionary, typeof (Runtime.Step.DecisionStepInstance));
        Register(dictionary, typeof (Runtime.Step.MachineStepInstance));
        Register(dictionary, typeof (Runtime.Step.PinnedStepInstance));
        // Grid column types are distinct from their Model.UI.Grid templates, so both sides are
        // listed; their simple names differ, e.g. TextColumn and TextColumnTemplate.
        Register(dictionary, typeof (Runtime.UI.Grid.TextColumn));
        Register(dictionary, typeof (Runtime.UI.Grid.NumericColumn));
        Register(dictionary, typeof (Runtime.UI.Grid.ValueListColumn));
        Register(dictionary, typeof (Runtime.UI.Grid.ComputedColumn));
        Register(dictionary, typeof (Runtime.UI.Grid.CheckboxColumn));
        Register(dictionary, typeof (Runtime.UI.GridItem));
        Register(dictionary, typeof (Runtime.UI.CalendarItem));
        Register(dictionary, typeof (Model.UI.ListRowTemplate));
        Register(dictionary, typeof (Runtime.Step.ScriptStepInstance));
        Register(dictionary, typeof (Runtime.UI.BlurbTemplate));
        Register(dictionary, typeof (Runtime.Step.TableStepInstance));
        Register(dictionary, typeof (Runtime.UI.BinaryOptionInputItem));
        Register(dictionary, typeof (Runtime.Step.SplitStepInstance));
        Register(dictionary, typeof (Model.UI.TextInputItemTemplate));
        Register(dictionary, typeof (Model.UI.StaticTextItemTemplate));
        Register(dictionary, typeof (Runtime.UserWorkflowExecution));
        Register(dictionary, typeof (Runtime.ParallelExecutionStack));
        // Frame is nested in ParallelExecutionStack, and Name for a nested type is just Frame, so
        // when Register picks the simple name the outer class does not appear in the stored
        // string.
        Register(dictionary, typeof (Runtime.ParallelExecutionStack.Frame));
        Register(dictionary, typeof (Model.WorkflowEnvelope));
        Register(dictionary, typeof (Model.WorkflowMetadata));
        Register(dictionary, typeof (Runtime.UI.FileReference));
        Register(dictionary, typeof (Runtime.UI.MenuRow));
        Register(dictionary, typeof (Runtime.UI.SubworkflowErrandBlurb));
        Register(dictionary, typeof (Runtime.UI.CreatedSubTaskErrand));
        Register(dictionary, typeof (Runtime.UI.ItemCreationSubTask));
        Register(dictionary, typeof (Runtime.UI.CheckListSubTaskErrand));
        Register(dictionary, typeof (Runtime.UI.CheckListSubTask));
        Register(dictionary, typeof (Runtime.UI.SubTaskListItem));
        Register(dictionary, typeof (Runtime.UI.ImageViewerItem));
        Register(dictionary, typeof (Runtime.UI.LocationInputItem));
        Register(dictionary, typeof (Runtime.UI.NumericInputItem));
        Register(dictionary, typeof (Runtime.UI.RecordFieldItem));
        Register(dictionary, typeof (Runtime.UI.SelectableListRowCollection));
        Register(dictionary, typeof (Runtime.UI.ListSelectionItem));
        Register(dictionary, typeof (Model.UI.LinkItemTemplate));
        Register(dictionary, typeof (Model.UI.ListPresentationItemTemplate));
        Register(dictionary, typeof (Model.UI.NumericInputItemTemplate));
        Register(dictionary, typeof (Model.UI.ListSelectionItemTemplate));
        Register(dictionary, typeof (Model.UI.ImageViewerItemTemplate));
        Register(dictionary, typeof (Model.UI.RecordFieldItemTemplate));
        Register(dictionary, typeof (Model.UI.LocationInputItemTemplate));
        Register(dictionary, typeof (Model.UI.GridItemTemplate));
        Register(dictionary, typeof (Model.UI.CalendarItemTemplate));
        Register(dictionary, typeof (Runtime.UI.ImageSelectionItem));
        Register(dictionary, typeof (Model.UI.TimePickerItemTemplate));
        Register(dictionary, typeof (Model.UI.SignatureItemTemplate));
        Register(dictionary, typeof (Model.UI.MenuSelectionItemTemplate));
        Register(dictionary, typeof (Model.UI.VerbSubTaskTemplate));
        Register(dictionary, typeof (Model.UI.ItemCreationSubTaskTemplate));
        Register(dictionary, typeof (Model.UI.CheckListSubTaskTemplate));
        Register(dictionary, typeof (Model.UI.SubTaskListItemTemplate));
        Register(dictionary, typeof (Model.UI.ButtonItemTemplate));
        Register(dictionary, typeof (Runtime.UI.ExternalAppLauncherItem));
        Register(dictionary, typeof (Model.UI.ExternalAppLauncherItemTemplate));
        Register(dictionary, typeof (Runtime.UI.ColumnChartItem));
        Register(dictionary, typeof (Model.UI.ColumnChartItemTemplate));
        Register(dictionary, typeof (Runtime.UI.ChartDataSerieTemplate));
        // A type that is not on this list has no entry in TypeFields, so a new type that needs a
        // name here must be added as another line.
        Register(dictionary, typeof (Text.FormatTextTemplate));

        // ToFrozenDictionary does extra work now to make later lookups fast; the result cannot be
        // modified, so concurrent reads need no locking.
        TypeFields = dictionary.ToFrozenDictionary();
    }

    /// <summary>
    /// Types whose full name starts with "elberix", in any letter case, are stored under the simple
    /// Name without namespace; all others keep FullName. For example,
    /// ElbeRix.Flow.Engine.Model.Lane becomes "Lane".
    /// </summary>
    private static void Register(Dictionary<Type, string> dictionary, Type type)
    {
        // StartsWith with OrdinalIgnoreCase compares characters without culture rules, so ElbeRix,
        // ELBERIX and elberix all match, while a full name such as System.Uri would be kept whole.
        // The test looks only at the prefix, so two matching types with the same simple name in
        // different namespaces get the same string.
        string name = type.FullName.AsSpan().StartsWith("elberix", StringComparison.OrdinalIgnoreCase)
            ? type.Name
            : type.FullName;
        // Add throws on a repeated type, but values are not checked, so two matching types sharing
        // a simple name would be stored under one string without any error here.
        dictionary.Add(type, name);
    }
}
