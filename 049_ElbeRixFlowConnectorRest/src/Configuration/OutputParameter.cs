/*
 * Describes one possible response of a REST operation (status code, priority, type, model,
 * optional model transform and response headers) and builds such a description from an OpenAPI
 * response. FromSwaggerResponse takes one of three paths. A response schema yields a typed
 * parameter whose object model is reused from the defined models or built anonymously. An
 * application/json example is parsed into models that are merged with the project's models and
 * enums. Otherwise the parameter gets type None. GetDotNetTypeName maps the chosen type, model and
 * transform to a generated .NET type name, and GetEditItemPanel builds the WinForms row for
 * editing a nested array item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NJsonSchema;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.Localization;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using ElbeRix.Cryptography;
using NSwag;

using Exception = System.Exception;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(Namespace = Constants.RestConnectorConfigurationNameSpace, IsReference = true)]
    public class OutputParameter : Parameter, IEquatable<OutputParameter>
    {
        private int priority;

        public OutputParameter()
        {
            // A fresh output is an object response named Response, with no custom headers and
            // priority 1.
            Name = "Response";
            OutputParameterType = OutputParameterType.Object;
            CustomHeaders = new List<Header>();
            Priority = 1;
        }

        protected override string VariableNameBase => "";

        /// <summary>
        /// Status code -1 stands for the default response: -1 gives CustomHeadersForDefault, 404
        /// gives CustomHeadersFor404.
        /// </summary>
        public string OutputContainerForCustomHeadersName => "CustomHeadersFor" + (HttpStatusCode == -1 ? "Default" : HttpStatusCode.ToString());

        [DataMember]
        [DisplayName("HTTP status code")]
        [Category("General")]
        public int HttpStatusCode { get; set; }

        [DataMember]
        [DisplayName("Priority")]
        [Category("General")]
        public int Priority
        {
            get => priority;
            // Zero or negative values become 1, so setting -3 stores 1 while 5 stays 5.
            set => priority = value <= 0 ? 1 : value;
        }

        [DataMember]
        [DisplayName("Model")]
        [Category("Data type")]
        public Model Model { get; set; }

        [DataMember]
        [DisplayName("Model transformation")]
        [Description("Setup a transformation of Model to another Model.")]
        [Category("Data type")]
        public ModelTransform Transform { get; set; }

        [DisplayName("Type")]
        [Category("Data type")]
        public OutputParameterType OutputParameterType
        {
            get
            {
                // Matches by enum name: a ParameterType whose name has no OutputParameterType
                // counterpart reads back as None, while the setter casts by numeric value.
                if (!Enum.TryParse(ParameterType.ToString(), out OutputParameterType val))
                    return OutputParameterType.None;
                return val;
            }

            set => this.ParameterType = (ParameterType)value ;
        }

        [Category("General")]
        [DisplayName("Parameter kind")]
        public override ParameterKind ParameterKind
        {
            // Always Output; assignments are ignored.
            get => ParameterKind.Output;
            set { }
        }

        [DataMember]
        [Category("Headers")]
        [DisplayName("Custom headers")]
        public List<Header> CustomHeaders { get; set; }

        [DataMember]
        [Category("Data type")]
        [DisplayName("Override content-type")]
        public string OverrideContentType { get; set; }

        [DataMember]
        [Category("Data type")]
        [DisplayName("Return as an array")]
        public bool IsArray { get; set; }

        [DataMember]
        [Category("Data type")]
        [DisplayName("Filename")]
        public string FileGalleryFileName { get; set; }

        /// <summary>
        /// For objects, an undefined model yields its bare TypeName, a transform yields the target
        /// model's type in the generated model namespace, and otherwise the model's own type is
        /// used there. An array whose innermost item is a model takes the transform target plus []
        /// only when a transform is set. A file gallery gets [] when IsArray is set, and everything
        /// else uses the base name.
        /// </summary>
        public override string GetDotNetTypeName()
        {
            if (ParameterType == ParameterType.Object)
            {
                if (Model.Name == Model.Undefined.Name) return Model.TypeName;
                if (Transform != null && Transform != ModelTransform.None)
                {
                    return "ElbeRix.Connector.Generated.Rest.Model." + Transform.TargetModel.TypeName;
                }
                else
                {
                    return "ElbeRix.Connector.Generated.Rest.Model." + Model.TypeName;
                }
            }

            if (ParameterType == ParameterType.Array && Item != null && Item.InnerMostTypeIsModel && Transform != null &&
                Transform != ModelTransform.None)
            {
                return "ElbeRix.Connector.Generated.Rest.Model." + Transform.TargetModel.TypeName + "[]";
            }
            
            if(ParameterType == ParameterType.FileGallery)
                return base.GetDotNetTypeName() + (IsArray ? "[]" : "");

            return base.GetDotNetTypeName();
        }

        /// <summary>
        /// Same object mapping but ignores Transform, giving the source model's type; every other
        /// type, file galleries included, gets the base name without an array suffix.
        /// </summary>
        public string GetDotNetTypeNameForNonTransform()
        {
            if (ParameterType == ParameterType.Object)
            {
                if (Model.Name == Model.Undefined.Name) return Model.TypeName;
                return "ElbeRix.Connector.Generated.Rest.Model." + Model.TypeName;
            }

            return base.GetDotNetTypeName();
        }

        /// <summary>
        /// Returns a row with a label and an edit button for one array item; the button opens a
        /// property grid for the item, and nested items get their own rows through recursive calls.
        /// </summary>
        protected override Panel GetEditItemPanel(ParameterItem parameterItem, List<Model> availableModels, bool notPreviouslySpecified, Action callbackWhenButtonClicked, TreeNode treeNode)
        {
            AmazingPropertyGrid itemGrid = new AmazingPropertyGrid();

            // With no item there is nothing to edit, so a red filler panel is returned instead of
            // a row.
            if (parameterItem == null)
            {
                return new Panel { Dock = DockStyle.Fill, Size = new Size(100, 100), BackColor = Color.Red };
            }

            // Rebuilds the grid's adapter from scratch: every public ParameterItem property starts
            // hidden and only those relevant to the current choices are shown again, so it must
            // rerun whenever ParameterType or ParameterItemTypeForBody changes.
            void InitItemPropertyGrid()
            {
                SortedReflectingPropertyGridAdapter adapter = new SortedReflectingPropertyGridAdapter(parameterItem);
                foreach (var propertyInfo in typeof(ParameterItem).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                {
                    adapter.IgnoreProperties.Add(propertyInfo);
                }

                // Item is shown for arrays, plain or model-capable; Model only for a model-capable
                // object item; a model-capable item picks its kind through
                // ParameterItemTypeForBody, any other through ParameterType.
                if (parameterItem.ParameterType == ParameterItemType.Array || (parameterItem.CanBeModel && parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Array))
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == "Item");
                }
                if (parameterItem.CanBeModel)
                {
                    if (parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == "Model");
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == "ParameterItemTypeForBody");
                }
                else
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == "ParameterType");
                }

                adapter.BeforeDisplayProperty += (sender1, propertyEventArgs) =>
                {
                    // Callback for specifying one of available models
                    if (propertyEventArgs.PropertyInfo.Name == "Model")
                    {
                        propertyEventArgs.Control = ProjectTool.ReusableControls.GetModelSelectionControl(availableModels,
                            parameterItem.Model, model => { parameterItem.Model = model; });
                    }

                    if (propertyEventArgs.PropertyInfo.Name == "Item")
                    {
                        // The flag passes on to the nested row so its label reads 'Array item (not
                        // specified)' when the item was just created here with the parent's
                        // CanBeModel.
                        bool previouslyUnspecified = false;
                        // Need to initiate Item because it is null
                        if (parameterItem.Item == null)
                        {
                            parameterItem.Item = new ParameterItem { CanBeModel = parameterItem.CanBeModel };
                            previouslyUnspecified = true;
                        }

                        // The nested row's button callback rebuilds this grid, so the nested row
                        // is recreated with a label that reflects the edited inner item.
                        Panel tableLayout = GetEditItemPanel(parameterItem.Item, availableModels, previouslyUnspecified, ()
                            =>
                        {
                            InitItemPropertyGrid();
                        }, treeNode);
                        propertyEventArgs.Control = tableLayout;
                    }
                };

                // Changing either choice alters which properties are visible, so the grid is
                // rebuilt.
                adapter.RegisterForPropertyChangeNotification("ParameterType", x => { InitItemPropertyGrid(); });
                adapter.RegisterForPropertyChangeNotification("ParameterItemTypeForBody", x => { InitItemPropertyGrid(); });

                itemGrid.PropertyGridAdapter = adapter;
            }

            Panel row = ProjectTool.ReusableControls.GetRowPanel();


            TextOnlyButton editItemButton = ProjectTool.ReusableControls.GetEditButton();
            Label lable = ProjectTool.ReusableControls.GetLeftLabel(editItemButton);

            // Label examples: a newly created item reads 'Array item (not specified)', a
            // model-capable object item without a model reads 'Array item (SELECT MODEL)', a
            // model-capable array item reads 'Array item (Array)'.
            lable.Text = "Array item";
            if (notPreviouslySpecified)
            {
                lable.Text += " (not specified)";
            }
            else
            {
                if (parameterItem.CanBeModel && parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                {
                    lable.Text += $" ({(parameterItem.Model?.Name ?? "SELECT MODEL")})";
                }
                else if (parameterItem.CanBeModel)
                {
                    lable.Text += $" ({parameterItem.ParameterItemTypeForBody})";
                }
                else
                {
                    lable.Text += $" ({parameterItem.ParameterType})";
                }
            }

            editItemButton.Click += (o, eventArgs) =>
            {
                // Rebuilt on each click so the grid matches the item's current types; the supplied
                // callback returns an empty list for any item, and callbackWhenButtonClicked runs
                // once ShowEditItemForm returns so the parent can refresh.
                InitItemPropertyGrid();
                UISupport.ShowEditItemForm(parameterItem, null, "Specify array item", itemGrid, (item, list) =>
                {
                    return new List<string>();
                });
                callbackWhenButtonClicked();
            };

            row.Controls.Add(lable);
            row.Controls.Add(editItemButton);

            return row;
        }


        /// <summary>
        /// Converts one OpenAPI response into an output parameter, with httpStatusCode -1 marking
        /// the default response. Enum models found in an example are added to
        /// connectorProject.EnumModels along the way.
        /// </summary>
        internal static OutputParameter FromSwaggerResponse(OpenApiResponse response, int httpStatusCode, List<ResolvedModelAndSchema> definedModels, ConnectorProject connectorProject)
        {
           
            // Every response header becomes an optional header flagged for inclusion in the
            // output, with its description or else its name as display name and an empty value
            // when no default exists; the list is shared by all three result paths.
            List<Header> headers = new List<Header>();
            if (response.Headers != null && response.Headers.Any())
            {
                foreach (var headerAsSchema in response.Headers)
                {
                    headers.Add(new Header { Name = headerAsSchema.Key, DisplayName = headerAsSchema.Value.Description ?? headerAsSchema.Key, Value = headerAsSchema.Value.Default?.ToString() ?? String.Empty, ParameterType = (ParameterType)headerAsSchema.Value.Type, ParameterFormat = headerAsSchema.Value.Format, IsMandatory = false, IsArray = headerAsSchema.Value.IsArray, RequestedToBeIncludedInOutput = true});
                }
            }

            var outputResponseSchema = response.Schema?.ActualSchema;
            if (outputResponseSchema != null)
            {
                // Schema path: a 200 response is named 'Response 200', -1 is named 'Default', and
                // type, format, array limits, enum values and default come from the resolved
                // schema.
                var result = new OutputParameter
                {
                    HttpStatusCode = httpStatusCode,
                    Name = httpStatusCode == -1 ? "Default" : $"Response {httpStatusCode}",
                    Description = outputResponseSchema.Description,
                    ParameterType = (ParameterType)outputResponseSchema.Type,
                    ParameterFormat = outputResponseSchema.Format,
                    IsArray = outputResponseSchema.IsArray,
                    UniqueItems = outputResponseSchema.UniqueItems,
                    MaxItems = outputResponseSchema.MaxItems,
                    MinItems = outputResponseSchema.MinItems,
                    EnumMembers = outputResponseSchema.Enumeration.Select(s => s.ToString()).ToArray(),
                    DefaultValue = outputResponseSchema.Default?.ToString() ?? String.Empty, 
                    CustomHeaders = headers
                };

                if (outputResponseSchema.IsArray)
                {
                    result.Item = ParameterItem.FromJsonSchema(outputResponseSchema.Item, definedModels, connectorProject);
                    // Walks the chain of nested items, e.g. an array of arrays, marking every
                    // level as able to hold a model.
                    for (var innerResult = result.Item; innerResult != null; innerResult = innerResult.Item)
                    {
                        innerResult.CanBeModel = true;
                    }
                }

                if (result.ParameterType == ParameterType.Object)
                {
                    // A schema already listed in definedModels reuses that model.
                    var resultModelAndSchema = definedModels.FirstOrDefault(m => m.Schema == outputResponseSchema);
                    if (resultModelAndSchema != null)
                    {
                        result.Model = resultModelAndSchema.Model; // Not reference equals comparision because we need to take model from OpenAPi document (which can have 2 models that are sturcturally equal), not one of the models from connectorProject (which are the same reference objects )
                    }
                    else
                    {
                        // Otherwise an anonymous model is built from the schema's own properties.
                        var model = new Model();

                        if (outputResponseSchema.AllOf.Any())
                        {
                            // The first allOf entry that is a reference names the base model
                            // unless it resolves back to this very schema; that base must then be
                            // found in definedModels.
                            var baseModelSchema = outputResponseSchema.AllOf.FirstOrDefault(s => s.Reference != null);

                            if (baseModelSchema != null && baseModelSchema.ActualSchema != outputResponseSchema) // this AllOf is for the base inner model
                            {
                                model.BaseModel = definedModels.First(d => d.Schema == baseModelSchema.ActualSchema).Model;
                            }
                        }


                        model.Members = ModelParameter.FromJsonProperties(outputResponseSchema.ActualProperties, definedModels, connectorProject.EnumModels, false, false);
                        // The name is the next free anonymous name with prefix OutputModel among
                        // the project's model names, and the model returned by
                        // SyncModelWithExistingModels is the one kept.
                        model.Name = Model.GetNextAnonymousModelName(connectorProject.Models.Select(m => m.Name), "OutputModel");
                        model = connectorProject.SyncModelWithExistingModels(model);
                        result.Model = model;
                    }
                }
                return result;
            }
            
            // Example path, reached only when no schema exists: the parameter starts as an object
            // named 'Output <code>', and any exception while reading the example leaves it with
            // type None.
            if (response.Examples != null)
            {
                var result = new OutputParameter
                {
                    OutputParameterType = OutputParameterType.Object,
                    Description = response.Description,
                    HttpStatusCode = httpStatusCode,
                    Name = "Output " + httpStatusCode,
                    CustomHeaders = headers
                };

                try
                {
                    var exampleAsJson = response.Examples as JObject ?? new JObject(response.Examples.ToString());
                    // Only an application/json example is parsed; any other media type ends with
                    // type None.
                    if (exampleAsJson["application/json"] != null)
                    {
                        if (Model.TryParseFromJson(exampleAsJson["application/json"].ToString(), Model.JsonKind.Sample, Model.GetNextAnonymousModelName(connectorProject.Models.Select(m => m.Name), "Response"), out string lastModel, out List<Model> models, out List<EnumModel> enumModels, true, false, false))
                        {
                            // An enum with the same members in the same order as an existing
                            // project enum is replaced by it in every new model's members and
                            // dropped, and RemoveAt(i--) keeps the index on the element that moved
                            // into slot i. Other enums get a free name on a name clash and are
                            // added to the project.
                            for (int i = 0; i < enumModels.Count; i++)
                            {
                                var logicallyEqualEnumModel = connectorProject.EnumModels.FirstOrDefault(m => m.EnumMembers.SequenceEqual(enumModels[i].EnumMembers));
                                if (logicallyEqualEnumModel != null)
                                {
                                    models.ForEach(m => m.Members.ForEach(mm =>
                                    {
                                        if (mm.EnumModel == enumModels[i])
                                            mm.EnumModel = logicallyEqualEnumModel;
                                    }));
                                    enumModels.RemoveAt(i--);
                                }
                                else
                                {
                                    if (connectorProject.EnumModels.Any(m => m.Name == enumModels[i].Name))
                                    {
                                        enumModels[i].Name = Model.GetNextAnonymousModelName(connectorProject.EnumModels.Select(m => m.Name), enumModels[i].Name);
                                    }

                                    connectorProject.EnumModels.Add(enumModels[i]);
                                }
                            }
                            // A model structurally equal to an existing project model is replaced
                            // by it in all member references. Slot 0 is overwritten rather than
                            // removed because models[0] becomes the result; e.g. with [A, B] where
                            // B matches existing X, members pointing to B now point to X and the
                            // list becomes [A].
                            for (int i = 0; i < models.Count; i++)
                            {
                                var model = models[i];
                                var logicallyEqualModel = connectorProject.Models.FirstOrDefault(m => m.StructureEquals(models[i]));
                                if (logicallyEqualModel != null)
                                {
                                    models.ForEach(m => m.Members.ForEach(mm =>
                                    {
                                        if (mm.Model == models[i])
                                            mm.Model = logicallyEqualModel;
                                    }));
                                    if (i == 0)
                                    {
                                        models[0] = logicallyEqualModel;
                                    }
                                    else
                                    {
                                        models.RemoveAt(i--);
                                    }
                                }
                                else
                                {
                                 
                                    // Models without a match go through
                                    // SyncModelWithExistingModels, and the list keeps models[i]
                                    // itself.
                                    var newModel = connectorProject.SyncModelWithExistingModels(model);
                                }
                            }

                            result.Model = models[0];
                            result.OutputParameterType = OutputParameterType.Object;
                            return result;
                        }
                    }

                    result.OutputParameterType = OutputParameterType.None;
                    return result;
                }
                catch
                {
                    result.OutputParameterType = OutputParameterType.None;
                    return result;
                }
            }

            // No schema and no examples: a None-typed parameter that still carries the description
            // and headers.
            return new OutputParameter
            {
                OutputParameterType = OutputParameterType.None,
                Description = response.Description,
                HttpStatusCode = httpStatusCode,
                Name = "Response " + httpStatusCode,
                CustomHeaders = headers
            };
        }

        /// <summary>
        /// Header lists follow the same rule: both null are equal, one null is not, otherwise the
        /// same headers in the same order. Then the base comparison, status code, priority, model,
        /// output type, content-type override, IsArray and file name must all match; Transform
        /// takes no part.
        /// </summary>
        public bool Equals(OutputParameter other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            if ((this.CustomHeaders == null && other.CustomHeaders != null)) return false;
            if (this.CustomHeaders != null && other.CustomHeaders == null) return false;
            if (CustomHeaders != null && other.CustomHeaders != null &&  !CustomHeaders.SequenceEqual(other.CustomHeaders)) return false;
            return base.Equals(other) && Equals(HttpStatusCode, other.HttpStatusCode) && Equals(Priority, other.Priority) && Equals(Model, other.Model) && OutputParameterType == other.OutputParameterType && Equals(OverrideContentType, other.OverrideContentType) && Equals(IsArray, other.IsArray) && Equals(FileGalleryFileName, other.FileGalleryFileName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact runtime type must match.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((OutputParameter)obj);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps equal instances agreeing despite mutable members; hash-based
            // collections then depend on Equals alone.
            return -1;
        }

        public static bool operator ==(OutputParameter left, OutputParameter right)
        {
            // object.Equals copes with nulls and then calls the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(OutputParameter left, OutputParameter right)
        {
            return !Equals(left, right);
        }
    }
}
