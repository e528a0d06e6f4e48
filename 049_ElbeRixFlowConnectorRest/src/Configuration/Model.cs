/*
 * Defines the data model of a REST connector project: a named, ordered list of ModelParameter
 * members with an optional base model, XML names and categories, stored as a data contract. Models
 * are built in three ways: by reflecting over .NET types, from a JSON schema or a sample JSON
 * document through NJsonSchema, and from sample XML by walking its elements, where repeated
 * sibling elements fold into array parameters. Equals and StructureEquals compare members
 * recursively and track visited models so cyclic references end, and the XML import uses
 * StructureEquals to reuse matching models. Name and BaseModel setters and member edits raise
 * Changed. The two property-grid methods rebuild the grid after each edit so it reflects the new
 * state.
 */
using NJsonSchema;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Caching;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.CSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so a model reached
    /// through several BaseModel or member references is written once and the references still
    /// point at one instance after reading back.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class Model : IEquatable<Model>, IModelParameterContainer, ICanBeCategorized, IExtensibleDataObject
    {
        /// <summary>
        /// These two instances act as sentinels. This class reads only their Name: TypeName maps a
        /// model named like Undefined to System.Object, ValidateNewModel rejects both names, and
        /// the new-model grid shows None when no base model is set.
        /// </summary>
        public static Model None = new Model() { Name = "None" };
        public static Model Undefined = new Model() { Name = "Undefined" };
        private string name;
        private Model baseModel;
        private List<Category> categories;

        /// <summary>
        /// Members starts as an empty list so parameters can be added to a new model at once. The
        /// data contract serializer does not run constructors, so a deserialized model gets Members
        /// from the stored data.
        /// </summary>
        public Model()
        {
            Members = new List<ModelParameter>();
        }

        /// <summary>
        /// Marks a placeholder that carries only a name, as made by GetUnresolvedModel. It is not a
        /// data member, so it is not stored, but Equals compares it, so a placeholder never equals
        /// a resolved model of the same name.
        /// </summary>
        internal bool IsUnresolved { get; set; }
        public static Model GetUnresolvedModel(string typename)
        {
            return new Model() { Name = typename, IsUnresolved = true };
        }
        /// <summary>
        /// Builds a code identifier from Name by replacing each run of characters outside letters,
        /// digits and underscore with one underscore, e.g. "Order line-2" becomes
        /// "Model_Order_line_2". CountModelUsageInProject searches transform code for this text.
        /// </summary>
        public string TypeName
        {
            get
            {
                if (Name == Undefined.Name)
                {
                    return "System.Object";
                }
                else
                {
                    return "Model_" + Regex.Replace(Name, "[^0-9a-zA-Z_]+", "_");
                }
            }
        }

        [DataMember]
        [Category("General")]
        [DisplayName("Base model")]
        public Model BaseModel
        {
            get { return baseModel; }
            // Listeners get BaseModelChanging while the old base is still readable and
            // BaseModelChanged after the new one is stored. Both fire on every assignment, even
            // when the value is the same.
            set
            {
                OnChanged(this, ModelChange.BaseModelChanging);
                baseModel = value;
                OnChanged(this, ModelChange.BaseModelChanged);
            }
        }
        [DataMember]
        [Category("General")]
        public string Name
        {
            get { return name; }
            // Each assignment raises a Text change, even with an unchanged value. TypeName and
            // ToString both derive from this value, and the property grid uses ToString for the
            // tree node text.
            set
            {
                name = value;
                OnChanged(this, ModelChange.Text);
            }
        }
        [DataMember]
        [DisplayName("Xml name")]
        [Category("Xml")]
        public string XmlTypeName { get; set; }

        [DataMember]
        [DisplayName("Namespace")]
        [Category("Xml")]
        public string XmlNamespace { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Order matters: Equals and StructureEquals pair members by position, so the same members
        /// in another order compare unequal.
        /// </summary>
        [DataMember]
        [Category("Data")]
        [DisplayName("Items")]
        public List<ModelParameter> Members { get; set; }

        [DataMember]
        [Category("General")]
        public string Description { get; set; }


        /// <summary>
        /// Gets all new Models and new ModelParameters from the type name specified
        /// </summary>
        /// <param name="type">The type of this Model</param>
        internal static Model FromType(Type type, ConnectorProject v11Proj, List<string> isResolving)
        {
            // The model name comes from DisplayName, falling back to the CLR type name. The XML
            // type name and namespace come from DataContract, with the type name and an empty
            // namespace as fallbacks.
            Model model = new Model()
            {
                Name = type.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name,
                XmlTypeName = type.GetCustomAttribute<DataContractAttribute>()?.Name ?? type.Name,
                XmlNamespace = type.GetCustomAttribute<DataContractAttribute>()?.Namespace ?? string.Empty
            };
            // Makes the name unique among the project's models by appending a counter from 2. With
            // "Order" and "Order2" already present, "Order2" is tried and taken, so the model
            // becomes "Order3". The returned model is not added to the project here, so the check
            // only sees models already stored there.
            var baseName = model.Name;
            var i = 2;
            while (v11Proj.Models.Any(m => m.Name == model.Name))
            {
                model.Name = baseName + i;
                i++;
            }
            // The name stays in isResolving while each property's parameter is built, and the same
            // list is passed down to those calls. It is removed once all members are added, so the
            // list only holds names of models still being built on the current call path.
            isResolving.Add(model.Name);
            // Each public property becomes one member, in the order reflection returns them.
            // Attribute values override names and constraints, and absent attributes give empty
            // strings.
            foreach (var propertyInfo in type.GetProperties())
            {
                var newParam = ModelParameter.FromType(model, propertyInfo.PropertyType, v11Proj, isResolving);
                newParam.Name = propertyInfo.Name;
                newParam.DisplayName = propertyInfo.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? string.Empty;
                if (propertyInfo.GetCustomAttribute<RequiredAttribute>() != null)
                    newParam.IsMandatory = true;
                newParam.Description = propertyInfo.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
                newParam.XmlName = propertyInfo.GetCustomAttribute<DataMemberAttribute>()?.Name ?? propertyInfo.Name;
                newParam.JsonName = propertyInfo.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>()?.PropertyName ?? propertyInfo.Name;
                // Default values are kept as text, whatever their CLR type.
                newParam.DefaultValue = propertyInfo.GetCustomAttribute<DefaultValueAttribute>()?.Value?.ToString() ?? string.Empty;
                // -1 stands for a length limit that the property's attributes do not set, for both
                // MinLength and MaxLength.
                newParam.MinLength = propertyInfo.GetCustomAttribute<MinLengthAttribute>()?.Length ?? -1;
                newParam.MaxLength = propertyInfo.GetCustomAttribute<MaxLengthAttribute>()?.Length ?? -1;
                newParam.Pattern = propertyInfo.GetCustomAttribute<RegularExpressionAttribute>()?.Pattern ?? string.Empty;
                model.Members.Add(newParam);
            }

            isResolving.Remove(model.Name);
            return model;
        }


        /// <summary>
        /// Selects how TryParseFromJson reads its text: Schema parses it as a JSON schema, and
        /// Sample infers a schema from an example document.
        /// </summary>
        public enum JsonKind
        {
            Schema,
            Sample
        }

        /// <summary>
        /// Reports failure through the return value and errorMessage instead of throwing. On
        /// success, models holds any schema definitions first and the root model named modelName
        /// last, while enum models are returned separately. After a failure, the lists may be
        /// partly filled or null.
        /// </summary>
        internal static bool TryParseFromJson(string json, JsonKind kind, string modelName, out string errorMessage, out List<Model> models, out List<EnumModel> enumModels, bool embeddedModels, bool useLargeDataTypes, bool setDataTypeToString)
        {
            models = null;
            enumModels = null;
            try
            {
                models = new List<Model>();
                enumModels = new List<EnumModel>();
                JsonSchema schema;
                List<ResolvedModelAndSchema> definedModels;
                if (kind == JsonKind.Schema)
                {
                    // Task.Run moves the async parse onto a thread-pool thread before blocking on
                    // it, so the wait does not depend on the calling thread's synchronization
                    // context, such as the UI thread. GetAwaiter().GetResult() rethrows the
                    // original exception rather than an AggregateException.
                    schema = Task.Run(async () => { return await JsonSchema.FromJsonAsync(json); }).GetAwaiter().GetResult();
                    // Every definition first gets an unresolved placeholder named by its key, so
                    // all placeholders exist before any ResolveModel call and each call receives
                    // the full list of definitions.
                    definedModels = schema.Definitions.Select(m => new ResolvedModelAndSchema()
                    {
                        Model = GetUnresolvedModel(m.Key),
                        Schema = m.Value
                    }).ToList();
                    // Enum models found while resolving go into a separate list and are copied to
                    // the out parameter afterwards.
                    var newEnumModels = new List<EnumModel>();
                    definedModels.ForEach(d => d.ResolveModel(definedModels, newEnumModels));
                    enumModels.AddRange(newEnumModels);
                    models.AddRange(definedModels.Select(d => d.Model));
                }
                else
                {
                    // null object could lead to exceptions. Replace {} with null
                    json = Regex.Replace(json, @"\{[\s]*\}", _ => "null");
                    // Reading the whole document also checks its syntax: malformed JSON makes the
                    // reader throw, and the catch below turns that into errorMessage.
                    using (JsonReader reader = new JsonTextReader(new StringReader(json)))
                    {
                        // stack is reset at each property name and counts the tokens read since
                        // then. sb keeps the value of the last such token for the error text.
                        int stack = 0;
                        var sb = new StringBuilder();
                        while (reader.Read())
                        {
                            if (reader.TokenType == JsonToken.PropertyName)
                            {
                                stack = 0;
                            }
                            else if (reader.TokenType == JsonToken.EndObject)
                            {
                                // An object that closes while the count is zero ends the parse
                                // with an error naming the last buffered value.
                                if (stack == 0)
                                {
                                    errorMessage = "Cannot process empty object '" + sb + "'";
                                    return false;
                                }
                            }
                            else
                            {
                                // This is just to figure out if the value is null.
                                stack++;
                                sb.Clear();
                                sb.Append(reader.Value);
                            }
                            Console.WriteLine("{0} - {1} - {2}", reader.TokenType, reader.ValueType, reader.Value);
                        }
                    }
                    // The schema is inferred from the rewritten sample. Samples carry no named
                    // definitions, so an empty list is passed on.
                    var generator = new SampleJsonSchemaGenerator();
                    schema = generator.Generate(json);
                    definedModels = new List<ResolvedModelAndSchema>();
                }
                // The root model is built from the schema's top-level properties and added after
                // any definitions, with the same text as Name and XML type name.
                models.Add(new Model()
                {
                    Name = modelName,
                    XmlTypeName = modelName,
                    Members = ModelParameter.FromJsonProperties(schema.ActualProperties, definedModels, enumModels, useLargeDataTypes, setDataTypeToString),
                });

                errorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // Joins the message of the exception and of each inner exception, one per line,
                // outermost first.
                var sb = new StringBuilder();
                sb.AppendLine(e.Message);
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                    sb.AppendLine(e.Message);
                }
                errorMessage = sb.ToString();
                return false;
            }
        }

        /// <summary>
        /// On success, the returned list holds the root element's model first, followed by any
        /// separate models built for nested elements. Exceptions raised by FromXml are not caught
        /// here.
        /// </summary>
        internal static bool TryParseFromXml(string xml, out string errorMessage, out List<Model> models, bool embeddedModels = true)
        {
            models = null;
            errorMessage = null;
            XElement rootNode;
            try
            {
                var xdoc = XDocument.Parse(xml);
                rootNode = xdoc.Root;
            }
            catch
            {
                // If parsing the text as a document fails for any reason, parsing it as a single
                // element is tried. Only the second failure's message is reported.
                try
                {
                    rootNode = XElement.Parse(xml);
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                    return false;
                }
            }


            models = FromXml(rootNode, embeddedModels);

            return true;
        }

        /// <summary>
        /// Builds one model per call from an element. Each child element becomes a member: children
        /// with their own elements recurse, leaves with attributes become objects made of those
        /// attributes, and other leaves are typed from their text. Repeated child names then fold
        /// into arrays, and the element's own attributes are appended last. The element's model is
        /// always at index 0 of the result, and separate models for nested elements follow when
        /// embeddedModels is false.
        /// </summary>
        private static List<Model> FromXml(XElement xelement, bool embeddedModels)
        {
            // Tests run in a fixed order with current-culture parsing: integer, then number, then
            // boolean, else string. Examples: "42" gives Integer int32, "3000000000" fits long but
            // not int so gives int64, "1.5" gives Number float, "true" gives Boolean, and "" or
            // "abc" give String.
            void SetTypeOfModelParameter(string value, ModelParameter mp)
            {
                if (long.TryParse(value, out var _))
                {
                    mp.ModelParameterType = ModelParameterType.Integer;
                    mp.ParameterFormat = int.TryParse(value, out var _) ? "int32" : "int64";
                }
                else if (double.TryParse(value, out var _))
                {
                    mp.ModelParameterType = ModelParameterType.Number;
                    mp.ParameterFormat = float.TryParse(value, out var _) ? "float" : "double";
                }
                else if (bool.TryParse(value, out var _))
                {
                    mp.ModelParameterType = ModelParameterType.Boolean;
                }
                else
                {
                    // all other types of values is more or less interpreted as string
                    mp.ModelParameterType = ModelParameterType.String;
                }
            }
            var allModels = new List<Model>();
            var newModel = new Model
            {
                Name = xelement.Name.LocalName,
                XmlTypeName = xelement.Name.LocalName,
                XmlNamespace = xelement.Name.NamespaceName
            };
            // Each child starts as a member whose name, XML name and JSON name are all the
            // element's local name, keeping the child's namespace.
            foreach (var child in xelement.Elements())
            {
                // Set up a new model parameter
                var mp = new ModelParameter()
                {
                    Name = child.Name.LocalName,
                    XmlName = child.Name.LocalName,
                    JsonName = child.Name.LocalName,
                    XmlNodeType = XmlNodeType.Element,
                    XmlNamespace = child.Name.NamespaceName
                };
                if (child.HasElements && child.Elements().First().NodeType != System.Xml.XmlNodeType.Text)
                {
                    // The current child has child elements...
                    var innerModels = FromXml(child, embeddedModels);
                    // Only models from earlier siblings and their descendants are searched.
                    // StructureEquals also compares the XML type name and namespace, so a match
                    // only happens between elements with the same local name and namespace, e.g. a
                    // second <item> with the same structure as the first.
                    var existingModel = allModels.FirstOrDefault(m => m.StructureEquals(innerModels[0]));
                    // With embeddedModels false, a reused model gives both repeated siblings the
                    // same Model reference. The array folding below then finds nothing to merge
                    // and only removes the duplicate.
                    if (existingModel != null && !embeddedModels)
                    {
                        // There is already a model with this structure, and we don't want to embed it. 
                        mp.Model = existingModel;
                        mp.ModelParameterType = ModelParameterType.Object;
                    }
                    else if (embeddedModels)
                    {
                        // We want to embed the model.
                        mp.Members = innerModels[0].Members;
                        mp.ModelParameterType = ModelParameterType.EmbeddedObject;
                    }
                    else
                    {
                        // it is not among the existing models - use it and set the reference.
                        allModels.AddRange(innerModels);
                        mp.Model = innerModels[0];
                        mp.ModelParameterType = ModelParameterType.Object;
                    }

                }
                else
                {
                    // The current child does not have child elements...
                    // check for value and attribute:
                    if (child.HasAttributes && child.Attributes().All(x => !x.IsNamespaceDeclaration))
                    {
                        var createModel = new Model()
                        {
                            Name = child.Name.LocalName,
                            XmlTypeName = child.Name.LocalName,
                            XmlNamespace = child.Name.NamespaceName
                        };
                        foreach (var attr in child.Attributes().Where(x => !x.IsNamespaceDeclaration))
                        {
                            var createModelParameter = new ModelParameter
                            {
                                Name = attr.Name.LocalName,
                                XmlNodeType = XmlNodeType.Attribute,
                                XmlNamespace = attr.Name.NamespaceName
                            };
                            SetTypeOfModelParameter(attr.Value, createModelParameter);
                            createModel.Members.Add(createModelParameter);
                        }
                        if (embeddedModels)
                        {
                            mp.Members = createModel.Members;
                            mp.ModelParameterType = ModelParameterType.EmbeddedObject;
                        }
                        else
                        {
                            mp.Model = createModel;
                            mp.ModelParameterType = ModelParameterType.Object;
                            allModels.Add(createModel);
                        }

                    }
                    else
                    {
                        // Value holds the element's text content, so an empty element is typed as
                        // String.
                        SetTypeOfModelParameter(child.Value, mp);
                    }
                }
                newModel.Members.Add(mp);
            }
            //start with last element and work all to the front, and manage arrays
            for (var i = newModel.Members.Count - 1; i > 0; i--)
            {
                // Works backwards so that removing index i leaves lower indexes valid, and the
                // first occurrence of a name survives as the array. Example: [id, item, item,
                // name, item] removes index 4, then index 2, leaving [id, item(array), name]. The
                // loop stops above 0 because index 0 has nothing before it.
                var existingModelParameter = newModel.Members.Take(i).FirstOrDefault(m => m.Name == newModel.Members[i].Name);
                if (existingModelParameter != null)
                {
                    existingModelParameter.IsArray = true;
                    var markedForRemoval = newModel.Members[i];
                    // When both occurrences refer to separate models, members of the later model
                    // whose names are missing from the surviving one are moved across, and the
                    // later model leaves allModels. The same model reference on both sides means
                    // there is nothing to merge.
                    if (existingModelParameter.Model != null && markedForRemoval.Model != null)
                    {
                        if (!ReferenceEquals(existingModelParameter.Model, markedForRemoval.Model))
                        {
                            //merge the model inside the markedForRemoval element into the one inside the existing
                            foreach (var sub in markedForRemoval.Model.Members)
                            {
                                if (!existingModelParameter.Model.Members.Any(m => m.Name == sub.Name))
                                {
                                    existingModelParameter.Model.Members.Add(sub);
                                }
                            }
                            //the last one is just removed, and the reference to it is unnecessary as well
                            allModels.Remove(markedForRemoval.Model);
                        }
                    }
                    else if (existingModelParameter.Members != null && markedForRemoval.Members != null)
                    {
                        // for embedded models merge the members of them because of the markForRemoval element
                        foreach (var sub in markedForRemoval.Members)
                        {
                            // Members are matched by name only, so a same-named member with a
                            // different type keeps the surviving element's version.
                            if (!existingModelParameter.Members.Any(m => m.Name == sub.Name))
                            {
                                existingModelParameter.Members.Add(sub);
                            }
                        }
                    }
                    // remove the member which is superfluous to the repeated ones.
                    newModel.Members.RemoveAt(i);
                }
            }
            // The element's attributes are added after the array folding, so an attribute that
            // shares a name with a child element stays a separate member.
            foreach (var attribute in xelement.Attributes().Where(x => !x.IsNamespaceDeclaration))
            {
                var newParam = new ModelParameter()
                {
                    Name = attribute.Name.LocalName,
                    XmlName = attribute.Name.LocalName,
                    JsonName = attribute.Name.LocalName,
                    XmlNodeType = XmlNodeType.Attribute,
                    XmlNamespace = attribute.Name.NamespaceName
                };
                SetTypeOfModelParameter(attribute.Value, newParam);
                newModel.Members.Add(newParam);
            }
            // The element's model goes to index 0, which the recursive call above and
            // TryParseFromXml's callers rely on when they take [0].
            allModels.Insert(0, newModel);
            return allModels;
        }


        /// <summary>
        /// Returns the base name or the first free name with a counter from 2. Example: with
        /// "AnonymousModel" and "AnonymousModel2" taken, it returns "AnonymousModel3". A blank base
        /// falls back to "AnonymousModel", and the input is enumerated once.
        /// </summary>
        internal static string GetNextAnonymousModelName(IEnumerable<string> existingModels, string baseTypeName = "AnonymousModel")
        {
            if (string.IsNullOrWhiteSpace(baseTypeName)) baseTypeName = "AnonymousModel";
            var typeName = baseTypeName;
            var list = existingModels.ToList();
            int i = 2;
            while (list.Any(m => m == typeName))
            {
                typeName = baseTypeName + i;
                i++;
            }

            return typeName;
        }
        /// <summary>
        /// Walks the BaseModel chain upward, starting from this model's base, so the model itself
        /// is not counted. The == used here is value equality, so an equal but different instance
        /// also matches. SetupForPropertyGrid uses this to drop candidates whose chain already
        /// contains the edited model, so choosing a base cannot close a loop.
        /// </summary>
        public bool IsAmongAncestors(Model model)
        {
            var cur = BaseModel;
            while (cur != null)
            {
                if (cur == model)
                {
                    return true;
                }
                cur = cur.BaseModel;
            }
            return false;
        }

        /// <summary>
        /// Routes through object.Equals, which handles nulls (both null are equal) and then calls
        /// the overridden Equals. So == and != on models compare by value, not by reference.
        /// </summary>
        public static bool operator ==(Model left, Model right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(Model left, Model right)
        {
            return !object.Equals(left, right);
        }

        [DataMember]
        [Category("General")]
        public List<Category> Categories
        {
            // Created on first read, so the getter never returns null, even after deserialization
            // left the field unset.
            get { return categories ?? (categories = new List<Category>()); }
            set { categories = value; }
        }

        #region IConfigurationItem

        /// <summary>
        /// Raised by the Name and BaseModel setters and by the property-grid code when members are
        /// added or removed.
        /// </summary>
        public event Action<ModelChangeEventArgs> Changed;

        [Flags()]
        public enum ModelChange
        {
            Text = 0x1,
            MemberAdded = 0x4,
            MemberRemoved = 0x8,
            BaseModelChanging = 0x10,
            BaseModelChanged = 0x20,
        }
        /// <summary>
        /// Only one of Model and ModelParameter is set, depending on which constructor built the
        /// event.
        /// </summary>
        public class ModelChangeEventArgs : EventArgs
        {
            public ModelChangeEventArgs(Model model, ModelChange change)
            {
                Model = model;
                Change = change;
            }
            public Model Model { get; set; }

            public ModelChangeEventArgs(ModelParameter modelParameter, ModelChange change)
            {
                ModelParameter = modelParameter;
                Change = change;
            }
            public ModelParameter ModelParameter { get; }
            public ModelChange Change { get; }
        }
        protected virtual void OnChanged(Model model, ModelChange change)
        {
            Changed?.Invoke(new ModelChangeEventArgs(model, change));
        }
        protected virtual void OnChanged(ModelParameter modelParameter, ModelChange change)
        {
            Changed?.Invoke(new ModelChangeEventArgs(modelParameter, change));
        }
        #endregion
        /// <summary>
        /// Compares members recursively first and then IsUnresolved, Name, XML type name, namespace
        /// and Description. BaseModel and Categories take no part.
        /// </summary>
        public bool Equals(Model other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Check that they have the exact same number of parameters and so forth based on the same names.
            if (Members == null && other.Members != null) return false;
            if (Members != null && other.Members == null) return false;
            if (Members != null && other.Members != null)
            {
                if (!ExamineMembers(new List<Model>(), Members, other.Members))
                {
                    return false;
                }
            }
            return
                IsUnresolved == other.IsUnresolved &&
                string.Equals(Name, other.Name) &&
                string.Equals(XmlTypeName, other.XmlTypeName) &&
                string.Equals(XmlNamespace, other.XmlNamespace) &&
                string.Equals(Description, other.Description);

            // Pairs members by index. Members without models are compared with their own Equals.
            // Members pointing to the same model instance count as equal without looking further.
            // Members pointing to different models must match while ignoring the model, and then
            // the two models' members are compared recursively.
            bool ExamineMembers(List<Model> alreadyExaminedModels, List<ModelParameter> members, List<ModelParameter> otherMembers)
            {
                if (members.Count != otherMembers.Count)
                    return false;

                for (int i = 0; i < members.Count; i++)
                {
                    var mThis = members[i];
                    var mOther = otherMembers[i];
                    if (mThis.Model != null && mOther.Model == null)
                    {
                        return false;
                    }
                    if (mThis.Model == null && mOther.Model != null)
                    {
                        return false;
                    }
                    if (mThis.Model != null && mOther.Model != null)
                    {
                        // Check the Models of mThis and mOther - except for the references of this class as parameter of a member (or the reference of the other, respectively)
                        if (!ReferenceEquals(mThis.Model, mOther.Model))
                        {
                            // Check for a recursive model:
                            // One parameter of this model directly references this model. Get out, if the second reference does not refer to the other model
                            if (ReferenceEquals(mThis.Model, this) && !ReferenceEquals(mOther.Model, other))
                            {
                                return false;
                            }

                            // ensure that the parameters of mThis and mOther are equal, except that their parameters refer to the models of this and other
                            if (!mThis.EqualsWhenModelNotConsidered(mOther))
                            {
                                return false;
                            }

                            // Check for circular references in the two models.
                            if (alreadyExaminedModels.Any(m => ReferenceEquals(m, mThis.Model))) continue;
                            // We are about to start compare the parameters of two different models. Ensure that we don't end up in an endless recursive loop
                            // If we happen to examine the same model combination twice in the check, the assertion above this statement will be executed and terminate the loop
                            alreadyExaminedModels.Add(mThis.Model);
                            // Ok, compare the parameters of the members Models of mThis and mOther.
                            if (!ExamineMembers(alreadyExaminedModels, mThis.Model.Members, mOther.Model.Members))
                            {
                                return false;
                            }
                        }
                        // else don't examine further

                    }
                    else if (!(Equals(mThis, mOther)))
                    {
                        // don't care if the model is the same when we examine the actual parameters.
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Works like Equals but ignores Name, Description, IsUnresolved, BaseModel and Categories.
        /// The XML type name and namespace are compared unless ignoreXml is set. If either side has
        /// null Members, the member comparison is skipped rather than failing.
        /// </summary>
        public bool StructureEquals(Model other, bool ignoreXml = false)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Check that they have the exact same number of parameters and so forth based on the same names.
            if (Members != null && other.Members != null)
            {
                // check the members of this model.
                List<Model> alreadyExaminedModels = new List<Model>();
                // alreadyExaminedModels is shared by every nested call through the closure, with
                // the same cycle guard as in Equals. ignoreXml reaches only the model-ignoring
                // member check, while members without models still use their full Equals.
                bool ExamineMembers(List<ModelParameter> members, List<ModelParameter> otherMembers)
                {
                    if (members.Count != otherMembers.Count)
                        return false;

                    for (int i = 0; i < members.Count; i++)
                    {
                        var mThis = members[i];
                        var mOther = otherMembers[i];
                        if (mThis.Model != null && mOther.Model == null)
                        {
                            return false;
                        }
                        if (mThis.Model == null && mOther.Model != null)
                        {
                            return false;
                        }
                        if (mThis.Model != null && mOther.Model != null)
                        {
                            // Check the Models of mThis and mOther - except for the references of this class as parameter of a member (or the reference of the other, respectively)
                            if (!ReferenceEquals(mThis.Model, mOther.Model))
                            {
                                // Check for a recursive model:
                                // One parameter of this model directly references this model. Get out, if the second reference does not refer to the other model
                                if (ReferenceEquals(mThis.Model, this) && !ReferenceEquals(mOther.Model, other))
                                {
                                    return false;
                                }

                                // ensure that the parameters of mThis and mOther are equal, except that their parameters refer to the models of this and other
                                if (!mThis.EqualsWhenModelNotConsidered(mOther, ignoreXml))
                                {
                                    return false;
                                }

                                // Check for circular references in the two models.
                                if (alreadyExaminedModels.Any(m => ReferenceEquals(m, mThis.Model))) continue;
                                // We are about to start compare the parameters of two different models. Ensure that we don't end up in an endless recursive loop
                                // If we happen to examine the same model combination twice in the check, the assertion above this statement will be executed and terminate the loop
                                alreadyExaminedModels.Add(mThis.Model);
                                // Ok, compare the parameters of the members Models of mThis and mOther.
                                if (!ExamineMembers(mThis.Model.Members, mOther.Model.Members))
                                {
                                    return false;
                                }
                            }
                            // else don't examine further
                        }
                        else if (!(Equals(mThis, mOther)))
                        {
                            // don't care if the model is the same when we examine the actual parameters.
                            return false;
                        }
                    }

                    return true;
                }
                if (!ExamineMembers(Members, other.Members))
                {
                    return false;
                }
            }

            if (ignoreXml)
            {
                return true;
            }
            return
                string.Equals(XmlTypeName, other.XmlTypeName) &&
                string.Equals(XmlNamespace, other.XmlNamespace);
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a plain Model
        /// even with identical data.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Model)obj);
        }

        /// <summary>
        /// Equals reads mutable fields, and equal objects must share a hash code, so a constant
        /// satisfies both for every instance whatever is later changed.
        /// </summary>
        public override int GetHashCode()
        {
            // trick to ensure that the hashcode of a given model object does not change over time
            return -1;

        }

        /// <summary>
        /// Returns the messages for a proposed parameter, and an empty list means it passes. The
        /// duplicate check compares names against the given list, which the add-member dialog below
        /// passes as the model's current members.
        /// </summary>
        internal static List<string> ValidateNewModelParameter(ModelParameter modelParameter, List<ModelParameter> list)
        {
            var err = new List<string>();
            if (string.IsNullOrEmpty(modelParameter.Name))
                err.Add("Name must be specified");
            if (list.Any(m => modelParameter.Name == m.Name))

                err.Add("There is already a model item with that name in the model");

            if (!ConnectorProject.IsValidIdentifier(modelParameter.Name))
                err.Add("Invalid name");
            return err;
        }

        /// <summary>
        /// Returns the messages for a proposed model, and an empty list means it passes: the name
        /// must not already be in list and must not be either sentinel's name.
        /// </summary>
        public static List<string> ValidateNewModel(Model model, List<Model> list)
        {
            var err = new List<string>();
            if (list.Any(m => model.Name == m.Name))
                err.Add("There is already a model with that name in the project");
            if (model.Name == Undefined.Name)
                err.Add("Model cannot be named 'Undefined'");
            if (model.Name == None.Name)
                err.Add("Model cannot be named 'None'");
            return err;
        }

        /// <summary>
        /// Builds a grid for editing this model, with Members and ExtensionData hidden and Name,
        /// then Description, listed first. BaseModel and Categories get custom controls through
        /// BeforeDisplayProperty.
        /// </summary>
        public AmazingPropertyGrid GetAmazingPropertyGridForNewModel(TreeView treeViewConnectorOverview)
        {
            var grid = new AmazingPropertyGrid()
            {
                CategoryComparer = UISupport.CategorySortOrder,
                Dock = DockStyle.Fill
            };
            var gridAdapter = new SortedReflectingPropertyGridAdapter(this);
            gridAdapter.IgnoreProperties.Add(GetType().GetProperty(nameof(ExtensionData)));
            gridAdapter.NameComparer = new SortOrderComparer()
            {
                SortOrder = new List<string> { "Name", "Description" }
            };
            gridAdapter.IgnoreProperties.Add(GetType().GetProperty(nameof(Members)));
            gridAdapter.BeforeDisplayProperty += (o, args) =>
            {
                if (args.PropertyInfo.Name == nameof(BaseModel))
                {
                    // Falls back to None when no base is set. The callback assigns BaseModel
                    // directly, which raises both base-model change events.
                    args.Control = ReusableControls.GetModelSelectionControl(ConnectorProject.CurrentProject.Models, BaseModel ?? None, model => BaseModel = model, false, true, false, null);
                }

                if (args.PropertyInfo.Name == nameof(Categories))
                {
                    var panel = ReusableControls.GetRowPanel();
                    var lblCategories = ReusableControls.GetLeftLabel();
                    lblCategories.Text = string.Join(",", Categories.Select(c => c.Name));

                    var btnEdit = ReusableControls.GetEditButton();
                    panel.Controls.Add(lblCategories);
                    panel.Controls.Add(btnEdit);
                    btnEdit.Click += (o2, eventArgs) =>
                    {
                        var editCategoriesFrm = new EditCategories(ConnectorProject.CurrentProject);
                        editCategoriesFrm.FocusedModel = this;
                        editCategoriesFrm.ShowDialog();
                        // The dialog is modal, so the selected categories are read only after it
                        // closes. The label and the tree's category nodes are then refreshed to
                        // match.
                        Categories = editCategoriesFrm.GetSelectedCategories();
                        lblCategories.Text = string.Join(",", Categories.Select(c => c.Name));
                        UISupport.RefreshCategorizedNodes(treeViewConnectorOverview, treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault());
                    };

                    args.Control = panel;
                }
            };
            grid.PropertyGridAdapter = gridAdapter;
            return grid;
        }

        public ExtensionDataObject ExtensionData
        {
            get; set;
        }
        /// <summary>
        /// Collects every model reachable through members of Object type or array members with a
        /// model, followed transitively. This model is included only if a member leads back to it.
        /// Distinct compares by value, so equal instances collapse into one entry.
        /// </summary>
        public List<Model> GetAllRelatedModels()
        {
            var list = new List<Model>();
            CollectRelatedModels(list);
            return list.Distinct().ToList();
        }

        /// <summary>
        /// The reference check stops a model from being visited twice, so cyclic references end.
        /// Members of EmbeddedObject type are not searched.
        /// </summary>
        private void CollectRelatedModels(List<Model> list)
        {
            foreach (var member in Members.Where(m => m.ModelParameterType == ModelParameterType.Object || (m.IsArray && m.Model != null)))
            {
                if (list.Any(m => ReferenceEquals(m, member.Model))) continue;
                list.Add(member.Model);
                member.Model.CollectRelatedModels(list);
            }
        }

        /// <summary>
        /// Counts references to this model by value equality: in each operation's first body
        /// parameter and its transform target, in output parameters and their transform targets, in
        /// model transforms (source, target, or code text containing TypeName), in every project
        /// model's members, and in base models. A parameter whose model is this one counts once,
        /// and its members are not searched.
        /// </summary>
        internal int CountModelUsageInProject(ConnectorProject project)
        {
            {
                int usages = 0;

                foreach (var operation in project.GetAllOperations())
                {
                    if (operation.Input.HasBodyParameters)
                    {
                        // Only the first body parameter of an operation is examined.
                        var bParam = operation.Input.BodyParameters[0];
                        if (this == bParam.Model) usages++;
                        //check for use of this model in body-parameters (embedded models)
                        else CheckMemberUsage(bParam.Model?.Members);
                        if (bParam.Transform != null && this == bParam.Transform.TargetModel) usages++;
                    }
                    foreach (var outputParameter in operation.Output.OutputParameters)
                    {
                        if (this == outputParameter.Model) usages++;
                        //check for use of this model in output-parameters (embedded models)
                        else CheckMemberUsage(outputParameter.Model?.Members);
                        if (outputParameter.Transform?.TargetModel != null)
                        {
                            if (this == outputParameter.Transform.TargetModel) usages++;
                            //check for use of this model in output-parameters (transformers) (embedded models)
                            else CheckMemberUsage(outputParameter.Transform.TargetModel.Members);
                        }
                    }
                }
                usages += project.ModelTransforms.Count(
                    mt => mt.TargetModel == this || mt.SourceModel == this ||
                          mt.Code != null && mt.Code.Contains(TypeName));
                // Includes this model's own members, so a member that points back to this model is
                // counted.
                foreach (var pModel in project.Models)
                {
                    CheckMemberUsage(pModel.Members);
                    if (pModel.BaseModel == this) usages++;
                }

                return usages;

                // Counts Object members that point to this model and recurses into the inline
                // members of EmbeddedObject members. Other parameter types and null lists add
                // nothing.
                void CheckMemberUsage(List<ModelParameter> members)
                {
                    if (members == null) return;
                    foreach (var member in members)
                    {
                        switch (member.ModelParameterType)
                        {
                            case ModelParameterType.Object:
                                if (member.Model == this)
                                {
                                    usages++;
                                }
                                break;
                            case ModelParameterType.EmbeddedObject:
                                CheckMemberUsage(member.Members);
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills the given grid for the model held by the tree node. Every change handler calls
        /// this method again so the grid is rebuilt from the current state. Members appear as a NEW
        /// button and a sub-adapter listing own and inherited members.
        /// </summary>
        internal void SetupForPropertyGrid(AmazingPropertyGrid amazingPropertyGrid1, ConnectorProject currentProject, ModelTreeNode modelTreeNode)
        {
            {
                var gridAdapter = new SortedReflectingPropertyGridAdapter(modelTreeNode.Model);

                gridAdapter.NameComparer = new SortOrderComparer()
                {
                    SortOrder = { "Name", "Description", "Xml name" }
                };
                gridAdapter.IgnoreProperties.Add(typeof(Model).GetProperty(nameof(ExtensionData)));
                gridAdapter.BeforeDisplayProperty += (sender, args) =>
                {
                    if (args.PropertyInfo.Name == nameof(BaseModel))
                    {
                        // Candidates exclude the edited model and any model that already has it
                        // among its ancestors. After a choice, the tree node reloads and the grid
                        // is rebuilt, because the inherited members shown below depend on the base
                        // chain. The handler passed as toolTip selects the base model's node in
                        // the tree.
                        args.Control = ReusableControls.GetModelSelectionControl(ConnectorProject.CurrentProject.Models.Except(Enumerable.Repeat(modelTreeNode.Model, 1)).Where(m => !m.IsAmongAncestors(modelTreeNode.Model)).ToList(), modelTreeNode.Model.BaseModel, model =>
                        {
                            modelTreeNode.Model.BaseModel = model;
                            modelTreeNode.Reload();
                            SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, modelTreeNode);
                        },
                        showBaseAndNoneModel: false,
                        addBaseModelLink: true,
                        editable: false,
                        toolTip: (sender2, eventArgs) =>
                        {
                            modelTreeNode.TreeView?.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault()?.FindAndSelectModelTreeNode(modelTreeNode.Model.BaseModel);
                        });

                    }

                    if (args.PropertyInfo.Name == nameof(Members))
                    {
                        // Edits a new parameter in its own grid inside a modal form that validates
                        // against the model's current members. On acceptance, blank JSON and XML
                        // names default to Name, the parameter is appended, MemberAdded is raised
                        // and its tree node is refreshed.
                        void AddNewModelParameter()
                        {
                            var newModelParameter = new ModelParameter();
                            var mpPropertyGrid = new AmazingPropertyGrid()
                            {
                                CategoryComparer = UISupport.CategorySortOrder,
                                Dock = DockStyle.Fill
                            };
                            var modelParameterTreeNode = new ModelParameterTreeNode(newModelParameter, false);
                            newModelParameter.SetupForPropertyGrid(mpPropertyGrid, ConnectorProject.CurrentProject, modelParameterTreeNode);
                            if (UISupport.ShowEditItemForm<ModelParameter>(newModelParameter, modelTreeNode.Model.Members, "New Model parameter", mpPropertyGrid, Model.ValidateNewModelParameter))
                            {
                                // If the map from location is not set we can assume that the transform paramer will be mapped with the same name
                                if (string.IsNullOrWhiteSpace(newModelParameter.JsonName)) newModelParameter.JsonName = newModelParameter.Name;
                                if (string.IsNullOrWhiteSpace(newModelParameter.XmlName)) newModelParameter.XmlName = newModelParameter.Name;
                                modelTreeNode.Model.Members.Add(newModelParameter);
                                modelTreeNode.Model.OnChanged(newModelParameter, ModelChange.MemberAdded);
                                modelParameterTreeNode.UpdateText();
                                modelParameterTreeNode.UpdateImage();
                                modelParameterTreeNode.ShowModelMembers = false;
                                modelParameterTreeNode.UpdateChildNodes();
                            }
                        }
                        List<ModelParameter> inheritedMembers = new List<ModelParameter>();
                        // Walks the chain from BaseModel upward and inserts each base's members at
                        // the front in reverse, so each base keeps its own order and farther
                        // ancestors come first. Example: base B [b1, b2] whose base is A [a1]
                        // gives [a1, b1, b2]. Clones marked IsInherited are listed, so the base
                        // models themselves are not changed.
                        for (var bm = BaseModel; bm != null; bm = bm.BaseModel)
                        {
                            for (int i = bm.Members.Count - 1; i > -1; i--)
                            {
                                var m = bm.Members[i].Clone();
                                m.IsInherited = true;
                                inheritedMembers.Insert(0, m);
                            }
                        }
                        // After a deletion, the grid is rebuilt and MemberRemoved is raised with
                        // the deleted parameter. The grid's read-only state is passed on to the
                        // member list.
                        var adapter = new ModelParametersAdapter(modelTreeNode.Model, modelTreeNode, deletedMember =>
                            {
                                SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, modelTreeNode);
                                modelTreeNode.Model.OnChanged(deletedMember, ModelChange.MemberRemoved);
                            }, ConnectorProject.CurrentProject, gridAdapter.ReadOnly, inheritedMembers);
                        var panelNew = ReusableControls.GetRowPanel();
                        var btnNew = ReusableControls.GetEditButton();
                        btnNew.Text = "NEW";
                        btnNew.Click += (sender1, eventArgs) =>
                        {
                            AddNewModelParameter();
                            // The grid is rebuilt after the dialog whether or not the new
                            // parameter was accepted.
                            SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, modelTreeNode);
                        };
                        panelNew.Controls.Add(btnNew);
                        args.Control = panelNew;
                        args.SubAdapter = adapter;

                    }
                    if (args.PropertyInfo.Name == nameof(Categories))
                    {
                        var panel = ReusableControls.GetRowPanel();
                        var lblCategories = ReusableControls.GetLeftLabel();
                        lblCategories.Text = string.Join(",", Categories.Select(c => c.Name));
                        
                        var btnEdit = ReusableControls.GetEditButton();

                        panel.Controls.Add(lblCategories);
                        panel.Controls.Add(btnEdit);
                        btnEdit.Click += (o, eventArgs) =>
                        {
                            var editCategoriesFrm = new EditCategories(ConnectorProject.CurrentProject);
                            editCategoriesFrm.FocusedModel = this;
                            editCategoriesFrm.ShowDialog();
                            Categories = editCategoriesFrm.GetSelectedCategories();
                            lblCategories.Text = string.Join(",", Categories.Select(c => c.Name));
                            UISupport.RefreshCategorizedNodes(modelTreeNode.TreeView, modelTreeNode);
                        };

                        args.Control = panel;
                    }
                };
                // Keeps the tree node's label in step with Name, since ToString returns Name.
                gridAdapter.RegisterForPropertyChangeNotification(nameof(Name), m =>
                {
                    modelTreeNode.Text = m.ToString();
                });

                amazingPropertyGrid1.PropertyGridAdapter = gridAdapter;
            }
        }

    }
}
