/*
 * Declares the abstract base for control factories and the set of concrete factory types. Each
 * factory has four async hooks: entering, building the Control, exiting and saving state. All four
 * receive the workflow values, the language codes and the task scheduler.
 */
using ElbeRix.Flow.Common.Step.Controls;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;

//ControlFactory.cs
namespace ElbeRix.Workflow.Factories
{
    /// <summary>
    /// xml serializer includes the complete tree why all inherited classes are defined.
    /// </summary>
    [XmlInclude(typeof(CheckBoxFactory))]
    [XmlInclude(typeof(DatePickerFactory))]
    [XmlInclude(typeof(HeaderFactory))]
    [XmlInclude(typeof(IconFactory))]
    [XmlInclude(typeof(ImagePickerFactory))]
    [XmlInclude(typeof(ListPresentationFactory))]
    [XmlInclude(typeof(ListSelectionFactory))]
    [XmlInclude(typeof(MenuSelectionFactory))]
    [XmlInclude(typeof(TablePresentationFactory))]
    [XmlInclude(typeof(NumericBoxFactory))]
    [XmlInclude(typeof(TextBlockFactory))]
    [XmlInclude(typeof(LinkFactory))]
    [XmlInclude(typeof(RecordFieldFactory))]
    [XmlInclude(typeof(TextBoxFactory))]
    [XmlInclude(typeof(YesNoFactory))]
    [XmlInclude(typeof(FilePickerFactory))]
    [XmlInclude(typeof(TimePickerFactor))]
    [XmlInclude(typeof(LocationInputFactory))]
    [XmlInclude(typeof(SignatureFactory))]
    [XmlInclude(typeof(FileBoxFactory))]
    [XmlInclude(typeof(ExternalApplicationInputFactory))]
    [XmlInclude(typeof(GridFactory))]
    [XmlInclude(typeof(EditListFactory))]
    [System.Serializable]
    public abstract class ControlFactory
    {
        #region - Methods -

        /// <summary>
        /// Runs when the control is entered, before the control is built.
        /// </summary>
        public abstract Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler);

        /// <summary>
        /// Builds the Control model, resolving prompts and values against the workflow values.
        /// </summary>
        public abstract Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler);

        /// <summary>
        /// Runs on exit; an implementation may throw to reject a missing value.
        /// </summary>
        public abstract Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler);

        /// <summary>
        /// Writes the control's state back into the workflow values.
        /// </summary>
        public abstract Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler);

        #endregion
    }
}
//ControlFactory.cs
