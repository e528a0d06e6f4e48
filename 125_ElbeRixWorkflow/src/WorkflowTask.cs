/*
 * Plain data record for one workflow task. It holds the task's own id, the ids of the step
 * instance, step, execution and workflow it belongs to, display text, and the trinkets passed as
 * its arguments. Every property just reads or writes its private field, with no checks and no
 * links between them.
 */
namespace ElbeRix.Workflow {
    [System.Serializable()]
    public class WorkflowTask {
        /// <summary>
        /// A new instance holds Guid.Empty in each id field, null in each string and in Arguments,
        /// false in IsReversible and DateTime.MinValue in ClientTimestamp.
        /// </summary>
        private System.Guid guidField;
        private System.Guid stepInstanceGuidField;
        private System.Guid stepGuidField;
        private System.Guid executionGuidField;
        private System.Guid workflowGuidField;
        private string workflowTitleField;
        /// <summary>
        /// Holds a whole WorkflowTrinkets, with its nodes, executed steps and history, not a flat
        /// copy of values. The reference is stored as given, so changes made through either holder
        /// are seen by both.
        /// </summary>
        private WorkflowTrinkets argumentsField;
        private bool isReversibleField;
        private string domainField;
        private string pathField;
        private string descriptionField;
        private string stepNameField;
        private System.DateTime clientTimestampField;
        public System.Guid Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        /// <summary>
        /// Nothing ties StepInstanceGuid to StepGuid or ExecutionGuid; any combination can be
        /// stored.
        /// </summary>
        public System.Guid StepInstanceGuid {
            get {
                return this.stepInstanceGuidField;
            }
            set {
                this.stepInstanceGuidField = value;
            }
        }
        public System.Guid StepGuid {
            get {
                return this.stepGuidField;
            }
            set {
                this.stepGuidField = value;
            }
        }
        public System.Guid ExecutionGuid {
            get {
                return this.executionGuidField;
            }
            set {
                this.executionGuidField = value;
            }
        }
        public System.Guid WorkflowGuid {
            get {
                return this.workflowGuidField;
            }
            set {
                this.workflowGuidField = value;
            }
        }
        public string WorkflowTitle {
            get {
                return this.workflowTitleField;
            }
            set {
                this.workflowTitleField = value;
            }
        }
        public WorkflowTrinkets Arguments {
            get {
                return this.argumentsField;
            }
            set {
                this.argumentsField = value;
            }
        }
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool IsReversible {
            get {
                return this.isReversibleField;
            }
            set {
                this.isReversibleField = value;
            }
        }
        public string Domain {
            get {
                return this.domainField;
            }
            set {
                this.domainField = value;
            }
        }
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        public string StepName {
            get {
                return this.stepNameField;
            }
            set {
                this.stepNameField = value;
            }
        }
        /// <summary>
        /// Stored as given; its DateTimeKind is neither set nor converted.
        /// </summary>
        public System.DateTime ClientTimestamp {
            get {
                return this.clientTimestampField;
            }
            set {
                this.clientTimestampField = value;
            }
        }
    }
}
