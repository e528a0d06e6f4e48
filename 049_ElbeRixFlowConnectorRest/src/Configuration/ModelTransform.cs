/*
 * Describes a named conversion from a source model to a target model, saved through data contract
 * serialization, and builds C# source text for it. Name is reduced to identifier-safe method and
 * class names, which the signature builders join with the models' type names and the array flag.
 * MakeSureCodeIsOk rewrites the fixed header and footer lines of Code while keeping the user's
 * body lines between them. ValidateNewTransform checks a candidate against the existing
 * transforms. SetupForPropertyGrid wires editors so that changing a model, Name or IsArray
 * regenerates the standard code in the editor control, whose edits flow back into Code.
 */
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference makes a transform that is shared by several owners serialize once and be
    /// referenced elsewhere, instead of being copied.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/connector/rest/1.1", IsReference = true)]
    public class ModelTransform : IEquatable<ModelTransform>, ICanBeCategorized, IExtensibleDataObject
    {
        /// <summary>
        /// Shared placeholder; both of its models are null, so MakeSureCodeIsOk leaves it
        /// untouched, while the signature builders would throw on it.
        /// </summary>
        public static ModelTransform None = new ModelTransform()
        {
            Name = "None"
        };

        [DataMember]
        [DisplayName("Source")]
        [Category("Data type")]
        [Description("This is the model that the REST API returns.")]
        public Model SourceModel { get; set; }

        [DataMember]
        [DisplayName("Target")]
        [Category("Data type")]
        [Description("This is the model that you want to expose to workflow.")]
        public Model TargetModel { get; set; }

        /// <summary>
        /// Holds the whole generated method text: the signature, the opening brace and output
        /// declaration, the user's body, then the end marker, return and closing brace.
        /// </summary>
        [DataMember]
        [Category("Config")]
        public string Code { get; set; }
        /// <summary>
        /// Applies to both sides at once: source and target both become arrays in every signature.
        /// </summary>
        [DataMember]
        [DisplayName("Is array")]
        [Category("Data type")]
        public bool IsArray { get; set; }
        [DataMember]
        [Category("General")]
        public string Name { get; set; }
        private List<Category> categories;
        [DataMember]
        [Category("General")]
        public List<Category> Categories
        {
            get
            {
                // Created on first read because the serializer does not run field initializers, so
                // a deserialized or new instance never hands out null.
                return categories ?? (categories = new List<Category>());
            }
            set { categories = value; }
        }

        /// <summary>
        /// With Name "My Map", source type Foo, target type Bar and IsArray true this yields
        /// "private Bar[] My_Map(Foo[] input)".
        /// </summary>
        internal string GetSignature()
        {
            var builder = new StringBuilder();
            builder.Append("private ");
            builder.Append(TargetModel.TypeName);
            if (IsArray)
                builder.Append("[]");
            builder.Append((" " + MethodName + "("));
            builder.Append(SourceModel.TypeName);
            if (IsArray)
                builder.Append("[]");
            builder.Append(" input)");
            return builder.ToString();
        }

        /// <summary>
        /// Unlike GetSignature, takes a single string parameter and appends a fixed suffix to
        /// MethodName; only the return type follows IsArray.
        /// </summary>
        internal string GetSafeDomainMethodSignature()
        {
            var builder = new StringBuilder();
            builder.Append("private ");
            builder.Append(TargetModel.TypeName);
            if (IsArray)
                builder.Append("[]");
            builder.Append(" " + MethodName + "_BA2D170C1C604E1BB33BC9DFA868AF22(string input2)");
            return builder.ToString();
        }

        /// <summary>
        /// Same shape as GetSignature but public static and using EntryMethodName, e.g. "public
        /// static Bar[] My_MapEntry(Foo[] input)".
        /// </summary>
        internal string GetStaticSignature()
        {
            var builder = new StringBuilder();
            builder.Append("public static ");
            builder.Append(TargetModel.TypeName);
            if (IsArray)
                builder.Append("[]");
            builder.Append((" " + EntryMethodName + "("));
            builder.Append(SourceModel.TypeName);
            if (IsArray)
                builder.Append("[]");
            builder.Append(" input)");
            return builder.ToString();
        }

        internal string GetSourceModelType()
        {
            if (IsArray)
                return SourceModel.TypeName + "[]";
            return SourceModel.TypeName;
        }

        public string MethodName
        {
            // Each run of characters other than ASCII letters, digits and underscore becomes one
            // underscore: "Order-Total (v2)" gives "Order_Total_v2_".
            get { return Regex.Replace(Name, @"[^0-9a-zA-Z_]+", "_"); }
        }
        public string EntryMethodName
        {
            get { return Regex.Replace(Name, @"[^0-9a-zA-Z_]+", "_") + "Entry"; }
        }
        public string ClassName
        {
            // Derived from MethodName, e.g. "My_Map_C".
            get { return MethodName + "_C"; }
        }
        /// <summary>
        /// Does nothing until both models are set; a null Code is treated as empty.
        /// </summary>
        internal void MakeSureCodeIsOk()
        {
            if (SourceModel == null || TargetModel == null) return;
            if (Code == null) Code = string.Empty;
            var lines = Code.Split(new[] { "\n", "\r\n" }, StringSplitOptions.None);
            // Code with fewer than 8 lines is discarded and replaced with 10 null slots, which
            // Join writes as empty lines. Eight is the least that fits the four header and three
            // footer lines with one body line between them.
            if (lines.Length < 8)
                lines = new string[10];
            lines[0] = GetSignature();
            var builder = new StringBuilder();
            builder.Append("\tvar output = new ");
            if (IsArray)
                builder.Append("List<");
            builder.Append(TargetModel.TypeName);
            if (IsArray)
                builder.Append(">");
            builder.Append("();");
            lines[1] = "{";
            lines[2] = builder.ToString();
            lines[3] = "\t//Transformation code start";
            // The footer is placed from the end, so user lines from index 4 up to Length-4 stay as
            // they were.
            lines[lines.Length - 3] = "\t//Transformation code end";
            lines[lines.Length - 2] = IsArray ? "\treturn output.ToArray();" : "\treturn output;";
            lines[lines.Length - 1] = "}";
            // Lines are always rejoined with CRLF, whatever endings the input had.
            Code = String.Join("\r\n", lines);
        }

        /// <summary>
        /// Collects every problem, not just the first; an empty list means the transform may be
        /// added. The name check is an exact, case-sensitive match.
        /// </summary>
        public static List<string> ValidateNewTransform(ModelTransform model, List<ModelTransform> list)
        {
            var sl = new List<string>();
            if (list.Any(m => model.Name == m.Name))
                sl.Add("There is already a transformation with that name in the project");
            if (String.IsNullOrWhiteSpace(model.Name))
                sl.Add("Please provide a name");
            if (model.SourceModel == null || model.SourceModel == Model.None || model.SourceModel == Model.Undefined)
                sl.Add("No source model selected");
            if (model.TargetModel == null || model.TargetModel == Model.None || model.TargetModel == Model.Undefined)
                sl.Add("No target model selected");
            return sl;
        }

        /// <summary>
        /// Creates one code editor, sized to 400, and routes its edits into Code. Model pickers,
        /// Name and IsArray changes all call UpdateStandardCode, so the header and footer follow
        /// the current settings.
        /// </summary>
        internal void SetupForPropertyGrid(AmazingPropertyGrid amazingPropertyGrid, ConnectorProject project, ModelTransformTreeNode modelTransformTreeNode)
        {
            var transformModel = new TransformModel(project, this);
            transformModel.Height = 400;
            transformModel.CodeChanged += (sender, args) => { Code = transformModel.Code; };
            new Action<object>(state =>
            {
                // Property order goes by display names, so these must match the DisplayName
                // attributes.
                var comparer = new SortOrderComparer { SortOrder = { "Name", "Source", "Target", "Is Array", "Code" } };

                var a = new SortedReflectingPropertyGridAdapter(this) { NameComparer = comparer };
                // ExtensionData is serializer bookkeeping and is kept off the grid.
                a.IgnoreProperties.Add(typeof(ModelTransform).GetProperty("ExtensionData"));
                a.BeforeDisplayProperty += (sender, args) =>
                {
                    if (args.PropertyInfo.Name == "SourceModel")
                    {
                        args.Control = ReusableControls.GetModelSelectionControl(project.Models, SourceModel, model =>
                        {
                            SourceModel = model;
                            transformModel.UpdateStandardCode();
                        });
                    }
                    if (args.PropertyInfo.Name == "TargetModel")
                    {
                        args.Control = ReusableControls.GetModelSelectionControl(project.Models, TargetModel, model =>
                        {
                            TargetModel = model;
                            transformModel.UpdateStandardCode();
                        });
                    }

                    if (args.PropertyInfo.Name == "Code")
                    {
                        args.Control = transformModel;
                    }
                    if (args.PropertyInfo.Name == "Categories")
                    {
                        var panel = ReusableControls.GetRowPanel();
                        var label = ReusableControls.GetLeftLabel();
                        label.Text = string.Join(",", Categories.Select(c => c.Name));

                        var button = ReusableControls.GetEditButton();
                        panel.Controls.Add(label);
                        panel.Controls.Add(button);
                        // ShowDialog is modal; the new selection replaces Categories only after it
                        // closes, and then the label and the categorized tree nodes are refreshed.
                        button.Click += (o, eventArgs) =>
                        {
                            var editCategories = new EditCategories(ConnectorProject.CurrentProject) { FocusedModelTransform = this };
                            editCategories.ShowDialog();
                            Categories = editCategories.GetSelectedCategories();
                            label.Text = string.Join(",", Categories.Select(c => c.Name));
                            UISupport.RefreshCategorizedNodes(modelTransformTreeNode.TreeView, modelTransformTreeNode);
                        };
                        args.Control = panel;
                    }
                };
                a.RegisterForPropertyChangeNotification("Name", o1 => { transformModel.UpdateStandardCode(); });
                a.RegisterForPropertyChangeNotification("IsArray", o1 => { transformModel.UpdateStandardCode(); });
                amazingPropertyGrid.CategoryComparer = new SortOrderComparer { SortOrder = { "General", "Data type", "Config" } };
                amazingPropertyGrid.PropertyGridAdapter = a;
            })(null);
        }

        /// <summary>
        /// Categories do not take part in equality; models are compared with their own Equals.
        /// </summary>
        public bool Equals(ModelTransform other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return String.Equals(Name, other.Name)
            && (IsArray == other.IsArray)
            && String.Equals(Code, other.Code)
            && Equals(SourceModel, other.SourceModel)
            && Equals(TargetModel, other.TargetModel);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((ModelTransform)obj);
        }

        /// <summary>
        /// Every instance returns the same hash, so hash-based collections decide membership
        /// through Equals alone.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }

        /// <summary>
        /// Here Equals with two arguments is object.Equals, which handles nulls on either side
        /// before calling the override.
        /// </summary>
        public static bool operator ==(ModelTransform left, ModelTransform right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ModelTransform left, ModelTransform right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Keeps members this type does not know about when data is read, so they are written back
        /// out on save.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
