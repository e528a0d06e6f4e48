/*
 * Describes one parameter of a REST connector operation as a serializable data contract and drives
 * how it is edited in a property grid. Subclasses for each parameter kind share the common
 * properties defined here. GetDotNetTypeName, GetDepth and IsEnum turn the type settings into a C#
 * type name for generated code. SetupForPropertyGrid hides every public property, reveals those
 * that fit the current kind and type, and attaches custom editors through BeforeDisplayProperty.
 * It calls itself again whenever a type-related property changes, so the grid is rebuilt from the
 * new state; ValidateNew checks a parameter against its siblings, while Equals and Clone compare
 * and copy instances through their data members.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using System;
using System.ComponentModel;
using System.Linq;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using System.Drawing;
using System.Text.RegularExpressions;
using ElbeRix.Controls.TypeControls;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference = true makes the DataContractSerializer keep object identity, so a parameter
    /// referenced twice in one graph is written once and read back as a single instance. The
    /// KnownType list lets members typed as Parameter be serialized and restored as any of the
    /// listed subclasses; a subclass missing from this list can't be handled through a
    /// Parameter-typed member.
    /// </summary>
    [DataContract(Namespace = "http://elberix.example/connector/rest/1.1", IsReference = true)]
    [KnownType(typeof(QueryParameter))]
    [KnownType(typeof(FormParameter))]
    [KnownType(typeof(BodyParameter))]
    [KnownType(typeof(PathParameter))]
    [KnownType(typeof(Header))]
    [KnownType(typeof(OutputParameter))]
    [KnownType(typeof(MatrixParameter))]
    [KnownType(typeof(InternalParameter))]
    [KnownType(typeof(ConfigurationParameter))]
    public abstract class Parameter : IEquatable<Parameter>, IExtensibleDataObject
    {
        /// <summary>
        /// Backing store for ClassName; it stays blank until the getter first generates a value,
        /// and Clone resets it to empty so each copy gets a fresh name.
        /// </summary>
        private string className;

        #region Properties
        /// <summary>
        /// Abstract so each subclass binds it to its own kind; ValidateNew and GetEditItemPanel
        /// branch on it, and the grid shows it only as a read-only label panel.
        /// </summary>
        [Category("General")]
        [DisplayName("Parameter kind")]
        public abstract ParameterKind ParameterKind { get; set; }

        /// <summary>
        /// Prefix for VariableName; a subclass can override it to give its kind a different prefix
        /// in generated identifiers.
        /// </summary>
        protected virtual string VariableNameBase
        {
            get
            {
                return "parameter_";
            }
        }

        /// <summary>
        /// Generated lazily: when blank, the getter builds "C_" + VariableName + a 32-character hex
        /// GUID and stores it. Every read then passes the stored value through
        /// ConnectorProject.GetValidIdentifier and keeps that result. For Name "id" the raw value
        /// is C_parameter_id followed by the hex digits, and it stays the same on later reads until
        /// it is set blank again.
        /// </summary>
        [DataMember]
        public string ClassName
        {
            get
            {
                if (String.IsNullOrWhiteSpace(className))
                {
                    className = "C_" + VariableName + Guid.NewGuid().ToString("N");
                }
                //Always clean it
                className = ConnectorProject.GetValidIdentifier(className);
                return className;
            }
            set
            {
                className = value;
            }
        }

        /// <summary>
        /// Derived on every read from Name: the regex turns a leading run of digits, and each run
        /// of characters other than letters, digits and underscore, into a single underscore. With
        /// the base prefix, Name "1st name" becomes "_st_name" and gives "parameter__st_name",
        /// while a null Name gives "parameter_noname".
        /// </summary>
        public string VariableName
        {
            get
            {
                return VariableNameBase + Regex.Replace((Name ?? "noname"), @"^[\d]+|[^0-9a-zA-Z_]+", "_");
            }
        }

        /// <summary>
        /// A non-blank value marks the parameter as globally defined; SetupForPropertyGrid shows it
        /// on a highlighted label, and Clone clears it so copies are local.
        /// </summary>
        [DataMember]
        [Category("General")]
        [DisplayName("Global")]
        public string Reference { get; set; }

        /// <summary>
        /// Like every property carrying ApplicableForParameterType, it is shown in the grid only
        /// when ParameterType matches one of the listed types; AdjustAdapterBasedOnParameterType
        /// reads these attributes by reflection.
        /// </summary>
        [DataMember]
        [Category("General")]
        [DisplayName("Constant value")]
        [Description("Sets whether this parameter should have a constant value. If constant, it will not appear in machine step configuration.")]

        //Query/Form/Path/Path/Matrix => String.
        //Body => String
        //Header => String
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        [ApplicableForParameterType(ParameterType.String)]
        [ApplicableForParameterType(ParameterType.Boolean)]
        public bool IsConstant { get; set; }

        /// <summary>
        /// ToString returns it, VariableName and ClassName derive from it, and ValidateNew requires
        /// it to be non-blank and unique among siblings.
        /// </summary>
        [DataMember]
        [Category("General")]
        [DisplayName("Name")]
        public virtual string Name { get; set; }

        [DataMember]
        [DisplayName("Display name")]
        [Category("General")]
        public string DisplayName { get; set; }

        [DataMember]
        [DisplayName("Description")]
        [Category("General")]
        public string Description { get; set; }

        /// <summary>
        /// Defaults to String; it drives GetDotNetTypeName, IsEnum and GetDepth, and it decides
        /// which type-dependent properties the grid reveals.
        /// </summary>
        [DataMember]
        [DisplayName("Type")]
        [Category("Data type")]
        public ParameterType ParameterType { get; set; } = ParameterType.String;

        /// <summary>
        /// Read by GetDotNetTypeName without regard to case: "int64" selects long for Integer,
        /// "float" selects float for Number, and "date-time" selects System.DateTime for String;
        /// any other value keeps the default type.
        /// </summary>
        [DataMember]
        [Category("Data type")]
        [DisplayName("Type format")]
        //Query/Path/Form/Header/Output => String/int/long/number/float32.
        //Body => String/int32/int64/number/float (not supported in Maml but we won't crash)
        [ApplicableForParameterType(ParameterType.String)]
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        public string ParameterFormat { get; set; }

        /// <summary>
        /// Defaults to true; when false, GetDotNetTypeName makes the value types nullable, giving
        /// int?, long?, float?, double?, bool? or System.DateTime?.
        /// </summary>
        [DataMember]
        [DisplayName("Required")]
        [Category("Constraints")]
        public bool IsMandatory { get; set; } = true;

        [DataMember]
        [DisplayName("Regular expression pattern")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.String)]
        public string Pattern { get; set; }

        //Query/Path/Header/Form/Body => String
        [DataMember]
        [DisplayName("Max length")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.String)]
        public int MaxLength { get; set; }

        //Query/Path/Header/Form/Body => String
        [DataMember]
        [DisplayName("Min length")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.String)]
        public int MinLength { get; set; }

        //Query/Path/Header/Form/Body/Output => Integer/Number
        [DataMember]
        [DisplayName("Maximum")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        public decimal Maximum { get; set; }

        /// <summary>
        /// Shown only for Integer and Number through its ApplicableForParameterType attributes;
        /// Maximum and the two exclusive flags follow the same rule.
        /// </summary>
        [DataMember]
        [DisplayName("Minimum")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        public decimal Minimum { get; set; }

        //Query/Path/Header/Form/Body/Output => Integer/Number
        [DataMember]
        [DisplayName("Is exclusive maximum")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        public bool IsExclusiveMaximum { get; set; }

        [DataMember]
        [DisplayName("Is exclusive minimum")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        public bool IsExclusiveMinimum { get; set; }

        //Query/Path/Header/Form/Body => String/Enum, Array
        [DataMember]
        [DisplayName("Unique items")]
        [Category("Constraints")]
        [ApplicableForParameterType(ParameterType.Array)]
        public bool UniqueItems { get; set; }

        //Query/Path/Header/Form/Body => Array
        [DataMember]
        [DisplayName("Max items")]
        [Category("Array options")]
        [ApplicableForParameterType(ParameterType.Array)]
        public int MaxItems { get; set; }

        //Query/Path/Header/Form/Body => Array
        [DataMember]
        [DisplayName("Min items")]
        [Category("Array options")]
        [ApplicableForParameterType(ParameterType.Array)]
        public int MinItems { get; set; }

        //Query/Path/Header/Form/Body => Array
        [DataMember]
        [DisplayName("Array item separation format")]
        [Category("Array options")]
        [ApplicableForParameterType(ParameterType.Array)]
        public ParameterCollectionFormat CollectionFormat { get; set; }

        //Query/Path/Header/Form/Body/Output => Array
        [DataMember]
        [Category("Array options")]
        [ApplicableForParameterType(ParameterType.Array)]
        public ParameterItem Item { get; set; }

        //Query/Path/Header/Form/String
        [DataMember]
        [DisplayName("Enum")]
        [Category("Array options")]
        public string[] EnumMembers { get; set; }

        /// <summary>
        /// Still serialized and compared in Equals, but SetupForPropertyGrid never reveals it, so
        /// it always stays hidden in the grid.
        /// </summary>
        [DataMember]
        [DisplayName("OBSOLETE")]
        public bool AllowEmptyValue { get; set; }

        //Query/Form => String
        [DataMember]
        [DisplayName("Empty value parameter")]
        [Category("General")]
        public bool IsEmptyValue { get; set; }

        //Query/Path/Header/Form/Body/Output => String/Boolean/Number/Integer
        [DataMember]
        [DisplayName("Default value")]
        [Category("Data type")]
        [ApplicableForParameterType(ParameterType.Integer)]
        [ApplicableForParameterType(ParameterType.Number)]
        [ApplicableForParameterType(ParameterType.String)]
        [ApplicableForParameterType(ParameterType.Boolean)]
        public string DefaultValue { get; set; }

        //Query/Path/Header/Form/Body => Computed
        [DataMember]
        [DisplayName("Code")]
        [Category("Data type")]
        [ApplicableForParameterType(ParameterType.Computed)]
        public ComputedParameterCode ComputedParameterCode { get; set; }

        /// <summary>
        /// Holds members found in serialized data that this contract doesn't declare, so
        /// DataContractSerializer can write them back unchanged; the round trip in Clone carries
        /// them over too.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #endregion Properties
        /// <summary>
        /// Returns Name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        
        /// <summary>
        /// Recomputed as ParameterType == Array by the type-change notifications in
        /// SetupForPropertyGrid; the transform filters compare it against each transform's IsArray.
        /// </summary>
        [DataMember]
        [DisplayName("Is array")]
        [Category("Data type")]
        public bool IsArray { get; set; }
        
        /// <summary>
        /// True for a String parameter with at least one enum member, or for an Array whose
        /// innermost item type, as resolved by GetInnerMostType with this ClassName, equals
        /// ClassName itself. GetDotNetTypeName uses it to append one array level fewer.
        /// </summary>
        internal bool IsEnum
        {
            get
            {
                if (ParameterType == ParameterType.String && EnumMembers != null && EnumMembers.Any())
                    return true;

                if (ParameterType == ParameterType.Array && Item != null && Item.GetInnerMostType(this.ClassName) == ClassName)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// For a String parameter with members it returns EnumMembers as is. For an Array it reads
        /// EnumMembers from the item chain, starting with Item, and expects Item to be set. Other
        /// cases return the empty array created first.
        /// </summary>
        internal string[] GetEnumMembers()
        {
            string[] res = new string[0];

            if (ParameterType == ParameterType.String && EnumMembers != null && EnumMembers.Any())
                return EnumMembers;

            ParameterType t = ParameterType;
            ParameterItem item = Item;
            while (t == ParameterType.Array)
            {
                res = item.EnumMembers;
                item = item.Item;
                if (item == null)
                    break;
                t = (ParameterType)Item.ParameterType;
            }

            return res;
        }

        /// <summary>
        /// Builds the C# type name used for this parameter in generated code; a String parameter
        /// with enum members that isn't an output returns ClassName at once. Otherwise a base name
        /// comes from ParameterType and ParameterFormat, then one "[]" is added per array level
        /// from GetDepth, minus one when IsEnum. Example: Integer with format "int64" and
        /// IsMandatory false gives "long?"; an Array whose Item has no nested Item and resolves to
        /// "string" gives "string[]".
        /// </summary>
        public virtual string GetDotNetTypeName()
        {
            //Quick fix...
            if (ParameterType == ParameterType.String && EnumMembers != null && EnumMembers.Any() && !(this is OutputParameter))
                return ClassName;

            string typeName;
            int usedDepth;

            // For arrays the element type comes from the item chain. Item is created when missing
            // so that GetDepth below can walk it, and CanBeModel is set true only for Body and
            // Output parameters before the innermost type is resolved.
            if (ParameterType == ParameterType.Array)
            {
                if (Item == null)
                    Item = new ParameterItem();

                Item.CanBeModel = this is BodyParameter || this is OutputParameter;
                typeName = Item.GetInnerMostType(this.ClassName);
            }
            else
            {
                switch (ParameterType)
                {
                    case ParameterType.None:
                        typeName = "string";
                        break;
                    case ParameterType.Boolean:
                        typeName = "bool";
                        if (!IsMandatory) //No such thing as nullable reference using bool?, so we let all be nullable in .NET
                            typeName = typeName + "?";
                        break;
                    // Only the exact format "int64" (any case) maps to long; "int32", "long" or an
                    // empty format all give int.
                    case ParameterType.Integer:
                        if (ParameterFormat != null && ParameterFormat.Equals("int64", System.StringComparison.OrdinalIgnoreCase))
                            typeName = "long";
                        else
                            typeName = "int"; //could be int/long/int64/int32/int128+
                        if (!IsMandatory) //No such thing as nullable reference using int?, so we let all be nullable in .NET
                            typeName = typeName + "?";
                        break;
                    case ParameterType.Null:
                        typeName = "string";
                        break;
                    // Only "float" (any case) maps to float; "float32", "double" or no format give
                    // double.
                    case ParameterType.Number:
                        if (ParameterFormat != null && ParameterFormat.Equals("float", System.StringComparison.OrdinalIgnoreCase))
                            typeName = "float";
                        else
                            typeName = "double"; //could be double/float/float32/float64
                        if (!IsMandatory) //No such thing as nullable reference using declared double?, so we let all be nullable in .NET
                            typeName = typeName + "?";
                        break;
                    // Only a BodyParameter with a Model uses that model's TypeName; every other
                    // subclass, and a body without a model, falls back to string.
                    case ParameterType.Object:
                        typeName = (this as BodyParameter)?.Model?.TypeName ?? "string";
                        break;
                    // Only "date-time" maps to DateTime, nullable when the parameter is not
                    // mandatory; other formats such as "date" stay string.
                    case ParameterType.String:
                        if (ParameterFormat != null && ParameterFormat.Equals("date-time", System.StringComparison.OrdinalIgnoreCase))
                        {
                            typeName = IsMandatory ? "System.DateTime" : "System.DateTime?";
                        }
                        else
                        {
                            typeName = "string";
                        }
                        break;
                    case ParameterType.File:
                        typeName = "System.IO.Stream";
                        break;
                    case ParameterType.FileGallery:
                        typeName = "ElbeRix.Connector.Generated.Rest.FileGalleryRecord";
                        break;
                    // Only an InternalParameter whose CustomSpecification starts with "bcl:" names
                    // its own type, so "bcl:System.Guid" yields "System.Guid"; every other case
                    // gives string.
                    case ParameterType.Custom:
                        InternalParameter internalParameter = this as InternalParameter;
                        if (internalParameter != null)
                        {
                            if (internalParameter.CustomSpecification != null && internalParameter.CustomSpecification.StartsWith("bcl:"))
                            {
                                typeName = internalParameter.CustomSpecification.Replace("bcl:", "");
                            }
                            else
                                typeName = "string";
                        }
                        else
                            typeName = "string";
                        break;
                    default:
                        typeName = "string";
                        break;
                }
            }

            // Array suffixes are added after the switch. For non-arrays GetDepth returns 0, so the
            // name is left unchanged.
            usedDepth = GetDepth();

            // With IsEnum one level fewer is appended, so an enum array of depth 1 keeps the bare
            // name returned by GetInnerMostType.
            if (IsEnum)
                usedDepth--;


            for (int i = 0; i < usedDepth; i++)
                typeName = typeName + "[]";

            return typeName;
        }

        /// <summary>
        /// Counts nested array levels starting at this parameter: 0 for non-arrays, and 1 for an
        /// Array whose Item has no nested Item. It needs Item to be non-null when ParameterType is
        /// Array; GetDotNetTypeName creates Item before calling it.
        /// </summary>
        internal int GetDepth()
        {
            int dept = 0;
            if (ParameterType == ParameterType.Array)
            {
                ParameterType t = ParameterType;
                ParameterItem item = Item;
                while (t == ParameterType.Array)
                {
                    dept++;
                    item = item.Item;
                    if (item == null)
                        break;
                    t = (ParameterType)Item.ParameterType;
                }
            }
            return dept;
        }

        /// <summary>
        /// Display names in the order a grid should list them, looked up by reflection on the
        /// runtime type; an entry is null where that type has no such property, such as Model on
        /// kinds without one.
        /// </summary>
        internal List<string> DefaultSortOrder
        {
            get
            {
                Type type = this.GetType();
                var sortOrder = new List<string>()
                {
                    type.GetProperty(nameof(Reference))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty(nameof(Name))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty(nameof(DisplayName))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty(nameof(Description))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty(nameof(IsMandatory))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty("Model")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty(nameof(ParameterType))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName,
                    type.GetProperty(nameof(ParameterFormat))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName
                };
                return sortOrder;
            }
        }

        /// <summary>
        /// Edits the adapter's IgnoreProperties list in place for the current type. DefaultValue is
        /// hidden first. Then each property carrying ApplicableForParameterType is shown when one
        /// of its attributes matches ParameterType and hidden otherwise, so DefaultValue comes back
        /// for Integer, Number, String and Boolean. The subclass blocks after the loop run last, so
        /// they override the attribute-based result for their own properties. Most Adds check for
        /// presence first, so each property is listed once.
        /// </summary>
        internal void AdjustAdapterBasedOnParameterType(SortedReflectingPropertyGridAdapter adapter)
        {
            var type = this.GetType();

            if (adapter.IgnoreProperties.All(p => p.Name != nameof(DefaultValue)))
                adapter.IgnoreProperties.Add(type.GetProperty(nameof(DefaultValue)));

            foreach (PropertyInfo typeDependentProperty in type.GetProperties().Where(p => p.GetCustomAttributes<ApplicableForParameterTypeAttribute>().Any()))
            {
                if (typeDependentProperty.GetCustomAttributes<ApplicableForParameterTypeAttribute>().Any(a => a.ParameterType == this.ParameterType))
                {
                    adapter.IgnoreProperties.RemoveAll(p => p == typeDependentProperty);
                }
                else
                {
                    if (adapter.IgnoreProperties.All(p => p != typeDependentProperty))
                        adapter.IgnoreProperties.Add(typeDependentProperty);
                }
            }

            // Model is shown only for an Object body; for any other body type both Model and
            // ContentType are hidden.
            if (this is BodyParameter body)
            {
                if (body.BodyParameterType == BodyParameterType.Object)
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(BodyParameter.Model));
                }
                else
                {
                    if (adapter.IgnoreProperties.All(p => p.Name != nameof(BodyParameter.Model)))
                        adapter.IgnoreProperties.Add(body.GetType().GetProperty(nameof(BodyParameter.Model)));
                    if (adapter.IgnoreProperties.All(p => p.Name != nameof(BodyParameter.ContentType)))
                        adapter.IgnoreProperties.Add(body.GetType().GetProperty(nameof(BodyParameter.ContentType)));
                }
            }

            // An Object output reveals Model, Transform and OverrideContentType. Any other output
            // hides Model and Transform, shows FileGalleryFileName and IsArray only for
            // FileGallery, and also hides OverrideContentType when it is not an array.
            if (this is OutputParameter outp)
            {
                //The specific output parameter needs setup in the output editor outside of this schtick of property grid setup, so we hide them here.
                if (outp.OutputParameterType == OutputParameterType.Object)
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Model));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Transform));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.OverrideContentType));
                }
                else
                {
                    if(outp.OutputParameterType == OutputParameterType.FileGallery)
                    {
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.FileGalleryFileName));
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.IsArray));
                    }
                    else
                    {
                        if (adapter.IgnoreProperties.All(p => p.Name != nameof(OutputParameter.FileGalleryFileName)))
                            adapter.IgnoreProperties.Add(outp.GetType().GetProperty(nameof(OutputParameter.FileGalleryFileName)));
                        if (adapter.IgnoreProperties.All(p => p.Name != nameof(OutputParameter.IsArray)))
                            adapter.IgnoreProperties.Add(outp.GetType().GetProperty(nameof(OutputParameter.IsArray)));
                    }

                    if (adapter.IgnoreProperties.All(p => p.Name != nameof(OutputParameter.Model)))
                        adapter.IgnoreProperties.Add(outp.GetType().GetProperty(nameof(OutputParameter.Model)));
                    if (adapter.IgnoreProperties.All(p => p.Name != nameof(OutputParameter.Transform)))
                        adapter.IgnoreProperties.Add(outp.GetType().GetProperty(nameof(OutputParameter.Transform)));
                    if (!outp.IsArray)
                    {
                        if (adapter.IgnoreProperties.All(p => p.Name != nameof(OutputParameter.OverrideContentType)))
                            adapter.IgnoreProperties.Add(outp.GetType().GetProperty(nameof(OutputParameter.OverrideContentType)));
                    }
                }
            }

            // IsConstant is hidden for File and FileGallery form parameters, after the attribute
            // loop above may have revealed it.
            if (this is FormParameter formParameter)
            {
                if (formParameter.FormParameterType == FormParameterType.File || formParameter.FormParameterType == FormParameterType.FileGallery)
                {
                    if (adapter.IgnoreProperties.All(p => p.Name != nameof(FormParameter.IsConstant)))
                        adapter.IgnoreProperties.Add(formParameter.GetType().GetProperty(nameof(FormParameter.IsConstant)));
                }
            }

            // Model is shown only for Object internal parameters and CustomSpecification only for
            // Custom ones; in every other case each is hidden.
            if (this is InternalParameter internalParam)
            {
                if (internalParam.InternalParameterType == InternalParameterType.Object)
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(InternalParameter.Model));
                }
                else
                {
                    if(adapter.IgnoreProperties.All(p => p.Name != nameof(InternalParameter.Model)))
                        adapter.IgnoreProperties.Add(internalParam.GetType().GetProperty(nameof(InternalParameter.Model)));
                }
                if (internalParam.InternalParameterType == InternalParameterType.Custom)
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(InternalParameter.CustomSpecification));
                }
                else
                {
                    if(adapter.IgnoreProperties.All(p => p.Name != nameof(InternalParameter.CustomSpecification)))
                        adapter.IgnoreProperties.Add(internalParam.GetType().GetProperty(nameof(InternalParameter.CustomSpecification)));
                }
            }

            // Configuration parameters hide these six properties whatever their type. These Adds
            // skip the presence check, so a property may be listed twice; RemoveAll would still
            // clear every copy.
            if (this is ConfigurationParameter configParam)
            {
                adapter.IgnoreProperties.Add(configParam.GetType().GetProperty(nameof(ConfigurationParameter.IsConstant)));
                adapter.IgnoreProperties.Add(configParam.GetType().GetProperty(nameof(ConfigurationParameter.IsMandatory)));
                adapter.IgnoreProperties.Add(configParam.GetType().GetProperty(nameof(ConfigurationParameter.MinLength)));
                adapter.IgnoreProperties.Add(configParam.GetType().GetProperty(nameof(ConfigurationParameter.MaxLength)));
                adapter.IgnoreProperties.Add(configParam.GetType().GetProperty(nameof(ConfigurationParameter.Pattern)));
                adapter.IgnoreProperties.Add(configParam.GetType().GetProperty(nameof(ConfigurationParameter.ParameterFormat)));
            }
        }

        /// <summary>
        /// Rebuilds the whole property grid for this parameter and installs it as
        /// amazingPropertyGrid.PropertyGridAdapter. Rows are ordered by display name through
        /// SortOrderComparer; every public instance property is hidden first, and then
        /// kind-specific ones are revealed. Custom controls come from the BeforeDisplayProperty
        /// handler. Each type-related change notification calls this method again with the same
        /// arguments, so after such a change the grid is built from the new state. operation is
        /// needed only to edit computed code, and treeNode enables jumping to models and the JSON
        /// quotation option.
        /// </summary>
        internal void SetupForPropertyGrid(AmazingPropertyGrid amazingPropertyGrid, ConnectorProject project, Operation operation = null, TreeNode treeNode = null)
        {
            var type = this.GetType();
            // Shared between the Transform editor, which assigns it, and the Model editors, which
            // reload it when the model changes. It stays null until the Transform row is
            // displayed, which is why those calls are null-conditional.
            ModelTransformSelectControl transformControl = null;

            // Entries are display names looked up on the runtime type; a property absent on this
            // type, such as HttpStatusCode on non-outputs, adds a null entry.
            var sortOrder = new SortOrderComparer();
            sortOrder.SortOrder.Add(type.GetProperty(nameof(ParameterKind))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(Reference))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(OutputParameter.HttpStatusCode))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(Name))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(DisplayName))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(Description))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(IsMandatory))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(ParameterType))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty("Model")?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
            sortOrder.SortOrder.Add(type.GetProperty(nameof(ParameterFormat))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);

            var adapter = new SortedReflectingPropertyGridAdapter(this, null)
            {
                NameComparer = sortOrder
            };
            // Start with everything hidden and reveal only what applies below, so a new public
            // property stays out of the grid until it is explicitly revealed.
            foreach (PropertyInfo prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) adapter.IgnoreProperties.Add(prop);
            adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Name));
            adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(DisplayName));
            adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Description));
            adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterKind));

            // Outputs and internal parameters keep IsMandatory hidden.
            if (!(this is OutputParameter || this is InternalParameter))
                adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(IsMandatory));


            if (this is OutputParameter)
                adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Priority));

            // Subclass-specific reveals. For non-output kinds AdjustAdapterBasedOnParameterType
            // runs after this switch and can hide again what a case revealed, for example Model on
            // a body whose BodyParameterType is not Object.
            switch (this)
            {
                case BodyParameter bp:
                    if (bp.ParameterType == ParameterType.Object)
                    {
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(BodyParameter.Model));
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(BodyParameter.Transform));
                    }

                    // UserEditQuotationMarksOnString is offered only for a String body whose tree
                    // node sits under a ParameterTreeNodeRoot whose operation content type is
                    // exactly "application/json"; without a treeNode it stays hidden.
                    if (bp.ParameterType == ParameterType.String)
                    {
                        var treeNodeRoot = treeNode?.Parent as ParameterTreeNodeRoot;
                        if (treeNodeRoot != null && treeNodeRoot.Operation.ContentType == "application/json")
                        { 
                            adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(BodyParameter.UserEditQuotationMarksOnString));
                        }
                    }

                    // The body type selector is always shown; ContentType is revealed below only
                    // while Reference is blank, that is for bodies that are not globally defined.
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(BodyParameter.BodyParameterType));
                    if (string.IsNullOrWhiteSpace(bp.Reference) && !(bp.Reference == "hack3AAC41D03705410C9B3847F87234A7E4"))
                        //3AAC41D03705410C9B3847F87234A7E4 The GUID of the globally defined body parameter "Everything".
                    {
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(BodyParameter.ContentType));
                    }
                    break;
                // The query type selector is shown only while IsEmptyValue is false; turning
                // IsEmptyValue on through the grid forces the type to Boolean and the selector
                // disappears on rebuild.
                case QueryParameter qp:
                    if (!qp.IsEmptyValue)
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(QueryParameter.QueryParameterType));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(QueryParameter.IsEmptyValue));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(QueryParameter.IsConstant));
                    break;
                // Same rule as for query parameters, except that IsEmptyValue itself is not
                // revealed here for form parameters.
                case FormParameter fp:
                    if (!fp.IsEmptyValue)
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(FormParameter.FormParameterType));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(FormParameter.IsConstant));
                    break;

                case PathParameter pp:
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(PathParameter.PathParameterType));

                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(PathParameter.IsConstant));
                    break;
                case Header hp:
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Header.HeaderParameterType));

                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Header.IsConstant));

                    break;

                case MatrixParameter mp:
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(MatrixParameter.MatrixParameterType));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(MatrixParameter.IsConstant));
                    break;

                case OutputParameter op:

                    // HttpStatusCode is editable unless it is -1. Object outputs then show
                    // OverrideContentType, Model and Transform; arrays whose innermost item is a
                    // model show OverrideContentType and Transform; FileGallery outputs show
                    // FileGalleryFileName and IsArray.
                    if (op.HttpStatusCode != -1)
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.HttpStatusCode));

                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.OutputParameterType));

                    if (this.ParameterType == ParameterType.Object)
                    {
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.OverrideContentType));
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Model));
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Transform));
                    }
                    else if (this.ParameterType == ParameterType.Array && this.Item != null && this.Item.InnerMostTypeIsModel)
                    {
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.OverrideContentType));
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Transform));
                    }
                    else if (this.ParameterType == ParameterType.FileGallery)
                    {
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.FileGalleryFileName));
                        adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.IsArray));
                    }
                    break;

                case InternalParameter ip:
                    // Model is revealed here whatever the type; for internal parameters
                    // AdjustAdapterBasedOnParameterType runs later and hides it again unless the
                    // type is Object.
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(InternalParameter.InternalParameterType));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(InternalParameter.Model));
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(InternalParameter.IsConstant));
                    adapter.IgnoreProperties.Add(type.GetProperty(nameof(Name))); //Dont allow to change name of the globally defined parameters
                    break;
                case ConfigurationParameter cp:
                    // Besides the common rows only IsProtected is revealed, while Name and
                    // IsConstant are hidden for configuration parameters.
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ConfigurationParameter.IsProtected));
                    adapter.IgnoreProperties.Add(type.GetProperty(nameof(Name)));
                    adapter.IgnoreProperties.Add(type.GetProperty(nameof(ConfigurationParameter.IsConstant)));
                    break;
            }

            // The Reference row appears only for non-blank references other than the one special
            // value compared here, and the BeforeDisplayProperty handler then replaces its editor
            // with a read-only label.
            if (!string.IsNullOrWhiteSpace(Reference) && Reference != "hack3AAC41D03705410C9B3847F87234A7E4")
            {
                //Do not show Reference property unless the parameter is global
                adapter.IgnoreProperties.RemoveAll(p => p.Name == "Reference");
            }

            // Outputs bypass AdjustAdapterBasedOnParameterType entirely: CustomHeaders is always
            // shown, and Item only for arrays that are not FileGallery. Every other kind gets the
            // attribute-driven adjustment last, so its decisions win over the switch above.
            if(this is OutputParameter outputParameter)
            {
                adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.CustomHeaders));
                if (this.IsArray && this.ParameterType != ParameterType.FileGallery)
                {
                    adapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(OutputParameter.Item));
                }
            }
            else
            {
                this.AdjustAdapterBasedOnParameterType(adapter);
            }

            // Runs for each property as the grid is built; wherever it sets args.Control, that
            // control replaces the default editor, and args.SubAdapter adds nested rows.
            adapter.BeforeDisplayProperty += delegate (object sender, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs args) {

                //Append info to "Reference" property in grid
                if (args.PropertyInfo.Name == nameof(Reference))
                {
                    var container = ReusableControls.GetRowPanel();

                    var label = ReusableControls.GetLeftLabel(amazingPropertyGrid);
                    container.Controls.Add(label);

                    if (!string.IsNullOrWhiteSpace(Reference))
                    {
                        container.BackColor = Color.LightGray;
                        label.Text = "This parameter is globally defined (" + Reference + ")";
                        if (this is OutputParameter)
                        {
                            label.Text = "This output is globally defined (" + Reference + ")";
                        }
                        label.Font = new Font(label.Font.FontFamily, label.Font.Size + 1f, FontStyle.Bold);
                    }
                    else
                    {
                        label.Text = "Not globally defined";
                    }

                    args.Control = container;
                }

                //Append model selection combobox to Model property in grid
                if (args.PropertyInfo.Name == nameof(BodyParameter.Model))
                {
                    // Picking a model stores it on the body and reloads the transform list with
                    // transforms whose TargetModel is the new model, or the innermost item model
                    // for arrays with an Item, and whose IsArray matches. The current transform
                    // choice is then cleared. The last callback selects the model's node in the
                    // tree when the tree has a ModelTreeNodeRoot.
                    if (this is BodyParameter bp)
                    {
                        args.Control = ReusableControls.GetModelSelectionControl(project.Models, bp.Model, (model) =>
                        {
                            bp.Model = model;

                            if (IsArray && this.Item != null)
                            {
                                transformControl?.Reload(project.ModelTransforms.Where(m => m.TargetModel == bp.Item.InnerMostModel && m.IsArray == this.IsArray).ToList());
                            }
                            else
                            {
                                transformControl?.Reload(project.ModelTransforms.Where(m => m.TargetModel == bp.Model && m.IsArray == this.IsArray).ToList());
                            }

                            transformControl?.SetToNone();
                        }, false, true, treeNode != null, (object sender3, EventArgs args3) =>
                        {
                            var tnr = treeNode?.TreeView?.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault();
                            if (tnr == null)
                                return;
                            tnr.FindAndSelectModelTreeNode(bp.Model); 
                        });
                    }
                }

                //Append model selection combobox to Model property in grid
                if (args.PropertyInfo.Name == nameof(OutputParameter.Model))
                {
                    // Works as for bodies, but outputs match transforms by SourceModel instead of
                    // TargetModel.
                    if (this is OutputParameter op)
                    {
                        args.Control = ReusableControls.GetModelSelectionControl(project.Models, op.Model, (model) =>
                        {
                            op.Model = model;

                            if (IsArray && this.Item != null)
                            {
                                transformControl?.Reload(project.ModelTransforms.Where(m => m.SourceModel == op.Item.InnerMostModel && m.IsArray == this.IsArray).ToList());
                            }
                            else
                            {
                                transformControl?.Reload(project.ModelTransforms.Where(m => m.SourceModel == op.Model && m.IsArray == this.IsArray).ToList());
                            }

                            transformControl?.SetToNone();
                        }, false, true, treeNode != null, (object sender3, EventArgs args3) =>
                        {
                            var tnr = treeNode?.TreeView?.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault();
                            if (tnr == null)
                                return;
                            tnr.FindAndSelectModelTreeNode(op.Model); 
                        });
                    }
                }

                //Append model selection combobox to Model property in grid
                if (args.PropertyInfo.Name == nameof(InternalParameter.Model))
                {
                    // Internal parameters only store the selected model; they have no transform
                    // list to refresh.
                    if (this is InternalParameter op)
                    {
                        args.Control = ReusableControls.GetModelSelectionControl(project.Models, op.Model, (model) =>
                        {
                            op.Model = model;
                        }, false, true, treeNode != null, (object sender3, EventArgs args3) => {
                            var tnr = treeNode?.TreeView?.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault();
                            if (tnr == null)
                                return;
                            tnr.FindAndSelectModelTreeNode(op.Model);
                        });
                    }
                }

                //Append text box for string based ContentType property in grid
                if (args.PropertyInfo.Name == nameof(BodyParameter.ContentType))
                {
                    // ContentType is edited as plain text written into bp.ContentType.Value on
                    // every keystroke, and the box is read-only when the content type is Computed.
                    if (this is BodyParameter bp)
                    {
                        var container = ReusableControls.GetRowPanel();
                        var tb = new TextBoxContainer();
                        tb.TextBox.Text = bp.ContentType?.Value ?? string.Empty;
                        tb.TextBox.TextChanged += (o, eventArgs) => { bp.ContentType.Value = tb.TextBox.Text; };
                        tb.Dock = DockStyle.Fill;
                        if (bp.ContentType?.ParameterType == ParameterType.Computed)
                        {
                            tb.ReadOnly = true;
                        }
                        container.Controls.Add(tb);
                        args.Control = container;
                    }
                }

                //Append type dependent editor to Item property in grid
                if (args.PropertyInfo.Name == nameof(Item))
                {
                    // The item editor's callback rebuilds the whole grid, so the label naming the
                    // item type updates once the dialog closes.
                    args.Control = GetItemControl(project.Models, () =>
                    {
                        SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
                    }, treeNode);
                }

                //Append pane displaying read-only value in grid
                if (args.PropertyInfo.Name == nameof(ParameterKind))
                {
                    // ParameterKind appears as a plain label on a tinted panel, so it can't be
                    // changed from the grid.
                    var panel = ReusableControls.GetRowPanel();

                    var pkind = ReusableControls.GetLeftLabel(amazingPropertyGrid);
                    panel.Controls.Add(pkind);
                    pkind.Text = this.ParameterKind.ToString();
                    panel.BackColor = Color.GhostWhite;

                    args.Control = panel;
                }

                //Custom header select/delete/new
                if (args.PropertyInfo.Name == nameof(OutputParameter.CustomHeaders))
                {
                    if (this is OutputParameter op)
                    {
                        // Editing or deleting a custom header, and adding one with the NEW button,
                        // each rebuild the grid afterwards. The dialogs validate with
                        // ValidateNew<Header> against the existing headers.
                        var sec = op.CustomHeaders;
                        var headersAdapter = new CustomHeadersAdapter(sec, (editThisHeader) =>
                        {
                            var headerGrid = UISupport.GetPropertyGridForCustomHeader(editThisHeader, project.Models);
                            UISupport.ShowEditItemForm(editThisHeader, sec, "Edit custom header", headerGrid, ValidateNew<Header>);

                            SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
                        }, (deletedHeader) =>
                        {
                            op.CustomHeaders.Remove(deletedHeader);
                            SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
                        });

                        var panel = ReusableControls.GetRowPanel();

                        var newButton = ReusableControls.GetEditButton();
                        newButton.Text = "NEW";
                        newButton.Click += (object o, EventArgs eventArgs) =>
                        {
                            var newHeader = new Header();
                            var headerGrid = UISupport.GetPropertyGridForCustomHeader(newHeader, project.Models);
                            // The new header joins the list only when the user confirms the
                            // dialog.
                            bool userOk = UISupport.ShowEditItemForm(newHeader, sec, "Add custom header", headerGrid, ValidateNew<Header>, null, true);
                            if (userOk)
                            {
                                op.CustomHeaders.Add(newHeader);
                                SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
                            }
                        };
                        panel.Controls.Add(newButton);
                        args.Control = panel;
                        args.SubAdapter = headersAdapter;
                    }
                }

                //Model transform select
                if (args.PropertyInfo.Name == nameof(OutputParameter.Transform))
                {
                    if (this is OutputParameter op)
                    {
                        // The transform list is filtered by SourceModel, using the innermost item
                        // model for arrays with an Item and the output's Model otherwise, and
                        // keeps only transforms with the same IsArray. Storing the control in
                        // transformControl lets a later model change reload this same control.
                        if (this.IsArray && this.Item != null)
                        {
                            transformControl = ReusableControls.GetModelTransformationSelectionControl(project.ModelTransforms.Where(m => m.SourceModel == op.Item.InnerMostModel && m.IsArray == this.IsArray).ToList(), op.Transform, (transform) => { op.Transform = transform; });
                        }
                        else
                            transformControl = ReusableControls.GetModelTransformationSelectionControl(project.ModelTransforms.Where(m => m.SourceModel == op.Model && m.IsArray == this.IsArray).ToList(), op.Transform, (transform) => { op.Transform = transform; });
                        args.Control = transformControl;
                    }
                }
                if (args.PropertyInfo.Name == nameof(BodyParameter.Transform))
                {
                    if (this is BodyParameter bp)
                    {
                        // Same as for outputs, but bodies filter transforms by TargetModel.
                        if (this.IsArray && this.Item != null)
                        {
                            transformControl = ReusableControls.GetModelTransformationSelectionControl(project.ModelTransforms.Where(m => m.TargetModel == bp.Item.InnerMostModel && m.IsArray == this.IsArray).ToList(), bp.Transform, (transform) => { bp.Transform = transform; });
                        }
                        else
                            transformControl = ReusableControls.GetModelTransformationSelectionControl(project.ModelTransforms.Where(m => m.TargetModel == bp.Model && m.IsArray == this.IsArray).ToList(), bp.Transform, (transform) => { bp.Transform = transform; });

                        args.Control = transformControl;
                    }
                }

                // Replaces the DefaultValue editor with a True / False / Not set choice for
                // Boolean parameters of each kind; other types keep the default editor. The
                // callback stores value.ToString(), so the stored strings are "True", "False" or
                // empty.
                if (args.PropertyInfo.Name == nameof(DefaultValue))
                {
                    EnumControl enumControl = new EnumControl(new Dictionary<object, string>
                    {
                        { true, "True" },
                        {false, "False" },
                        { "", "Not set"}
                    }, (value, scriptValue) => { DefaultValue = value.ToString(); });
                    // Maps the stored string back to an index: a value starting with "True"
                    // selects 0, one starting with "False" selects 1, empty selects 2, and null
                    // leaves the default selection. It reads the enumControl variable, so after
                    // the reassignment below it sets the index on the new control.
                    void SetupValue()
                    {
                        if (DefaultValue != null && DefaultValue.StartsWith("True"))
                        {
                            enumControl.SelectedIndex = 0;
                        }
                        if (DefaultValue != null && DefaultValue.StartsWith("False"))
                        {
                            enumControl.SelectedIndex = 1;
                        }
                        if (DefaultValue != null && DefaultValue == "")
                        {
                            enumControl.SelectedIndex = 2;
                        }
                    }
                    SetupValue();

                    // For empty-value query parameters the labels explain that true includes the
                    // parameter and false leaves it out. The control is rebuilt, and SetupValue
                    // runs again to restore the selection.
                    if (this is QueryParameter qp && qp.QueryParameterType == QueryParameterType.Boolean)
                    {
                        if (IsEmptyValue)
                        {
                            enumControl = new EnumControl(new Dictionary<object, string>
                            {
                                { true, "True (parameter is to be included)" },
                                {false, "False (parameter is not included)" },
                                { "", "Not set"}
                            }, (value, scriptValue) => { DefaultValue = value.ToString(); });
                        }
                        SetupValue();

                        args.Control = enumControl;
                    }
                    if (this is FormParameter fp && fp.FormParameterType == FormParameterType.Boolean)
                    {
                        if (IsEmptyValue)
                        {
                            enumControl = new EnumControl(new Dictionary<object, string>
                            {
                                { true, "True (parameter is to be included)" },
                                {false, "False (parameter is not included)" },
                                { "", "Not set"}
                            }, (value, scriptValue) => { DefaultValue = value.ToString(); });
                        }
                        SetupValue();
                        args.Control = enumControl;
                    }

                    // Body, path, header and matrix parameters use the plain labels, and
                    // SetupValue has already run on that control.
                    if (this is BodyParameter bp1 && bp1.BodyParameterType == BodyParameterType.Boolean)
                    {
                        args.Control = enumControl;
                    }

                    if (this is PathParameter pp && pp.PathParameterType == PathParameterType.Boolean)
                    {
                        args.Control = enumControl;
                    }

                    if (this is Header hp && hp.HeaderParameterType == HeaderParameterType.Boolean)
                    {
                        args.Control = enumControl;
                    }

                    if (this is MatrixParameter mp && mp.MatrixParameterType == MatrixParameterType.Boolean)
                    {
                        args.Control = enumControl;
                    }
                }

                if (args.PropertyInfo.Name == nameof(ComputedParameterCode))
                {
                    // Shows the first ten characters of the computed code followed by "...", so
                    // "return x + 1;" shows as "return x +..."; shorter code appears whole with
                    // the dots, and blank code as "Not specified".
                    var panel = ReusableControls.GetRowPanel();
                    var editButton = ReusableControls.GetEditButton();
                    var leftLabel = ReusableControls.GetLeftLabel(editButton);

                    // The code editor needs an operation, so without one a message is shown
                    // instead; after the dialog closes, the label is recomputed the same way as
                    // below.
                    void ButtonClick(object sender11, EventArgs args11)
                    {
                        //We only show this control when a connectorproject is used
                        //This means that the parameter has been placed on an operation
                        if (operation == null)
                        {
                            MessageBox.Show("Code cannot be setup when parameter not attached to an operation", "Invalid",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
                            return;
                        }
                        var editor = new ComputedParameterEditor(project, operation, null, this);
                        editor.ShowDialog();
                        leftLabel.Text = !string.IsNullOrWhiteSpace(ComputedParameterCode?.Code) ? (ComputedParameterCode.Code.Substring(0, Math.Min(10, ComputedParameterCode.Code.Length)) + "...") : "Not specified";
                    }

                    leftLabel.AutoEllipsis = true;
                    leftLabel.Text = !string.IsNullOrWhiteSpace(ComputedParameterCode?.Code) ? (ComputedParameterCode.Code.Substring(0, Math.Min(10, ComputedParameterCode.Code.Length)) + "...") : "Not specified";
                    panel.Controls.Add(leftLabel);
                    panel.Controls.Add(editButton);
                    editButton.Click += ButtonClick;
                    args.Control = panel;
                }
            };

            // This is needed only to force the PropertyGrid to update itself.
            adapter.RegisterForPropertyChangeNotification(nameof(ParameterType), delegate (object o1)
            {
                // IsArray is re-derived before the rebuild so that the new grid and the transform
                // filters see the new type; the recursive call installs a fresh adapter instead of
                // refreshing this one.
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });

            // Each kind-specific type selector triggers the same re-derive and rebuild; a type
            // property left out of this list would not refresh the grid when it changes.
            adapter.RegisterForPropertyChangeNotification(nameof(QueryParameter.QueryParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });

            adapter.RegisterForPropertyChangeNotification(nameof(FormParameter.FormParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });

            adapter.RegisterForPropertyChangeNotification(nameof(PathParameter.PathParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });
            
            adapter.RegisterForPropertyChangeNotification(nameof(BodyParameter.BodyParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });
            adapter.RegisterForPropertyChangeNotification(nameof(Header.HeaderParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });
            adapter.RegisterForPropertyChangeNotification(nameof(MatrixParameter.MatrixParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });
            adapter.RegisterForPropertyChangeNotification(nameof(OutputParameter.OutputParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });
            adapter.RegisterForPropertyChangeNotification(nameof(InternalParameter.InternalParameterType), delegate (object o1)
            {
                this.IsArray = this.ParameterType == ParameterType.Array;
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });

            adapter.RegisterForPropertyChangeNotification(nameof(IsEmptyValue), delegate (object o1)
            {
                // Toggling empty value forces query and form parameters to Boolean, whose
                // DefaultValue editor then offers the include/exclude labels.
                if (this is QueryParameter param1)
                {
                    param1.QueryParameterType = QueryParameterType.Boolean;
                }
                if (this is FormParameter param2)
                {
                    param2.FormParameterType = FormParameterType.Boolean;
                }
                this.SetupForPropertyGrid(amazingPropertyGrid, project, operation, treeNode);
            });

            // Installing the adapter last makes the grid show the fully configured state.
            amazingPropertyGrid.PropertyGridAdapter = adapter;
        }

        /// <summary>
        /// Returns the list of problems found, and an empty list means the parameter is acceptable.
        /// allParameters holds its siblings and may already contain the parameter; when it is null,
        /// every cross-parameter check is skipped.
        /// </summary>
        internal static List<string> ValidateNew<T>(T parameter, List<T> allParameters) where T : Parameter
        {
            var res = new List<string>();

            if (string.IsNullOrWhiteSpace(parameter.Name))
            {
                res.Add("Parameter must have a name");
            }

            if (allParameters != null)
            {
                // A list holds at most one Body, and Body and FormData exclude each other. Adding
                // a second Body, FormData next to a Body, or a Body next to FormData each adds a
                // message naming the existing parameter.
                if (allParameters.Any(p => p.ParameterKind == ParameterKind.Body))
                {
                    if (parameter.ParameterKind == ParameterKind.Body)
                    {
                        res.Add("Only one parameter can be of kind 'Body'. " +
                                                         "'" + allParameters.First(p => p.ParameterKind == ParameterKind.Body)
                                                                 .Name + "' is already " +
                                                         "of kind 'Body'. ");
                    }
                    if (parameter.ParameterKind == ParameterKind.FormData)
                    {
                        res.Add("There can not be a parameter of kind 'Form' when there is a 'Body' parameter. " +
                                                         "'" + allParameters.First(p => p.ParameterKind == ParameterKind.Body)
                                                                 .Name + "' is of kind " +
                                                         "'Body'. ");
                    }
                }

                if (allParameters.Any(p => p.ParameterKind == ParameterKind.FormData) && parameter.ParameterKind == ParameterKind.Body)
                {
                    res.Add("There can not be a parameter of kind 'Body' when there is a 'FormData' parameter. " +
                                                     "'" + allParameters.First(p => p.ParameterKind == ParameterKind.FormData)
                                                             .Name + "' is of kind " +
                                                     "'FormData'. ");
                }

                // The name check skips the parameter itself and compares ordinally and
                // case-sensitively, so "Id" and "id" can coexist.
                if (allParameters.Any(p => p != parameter && p.Name == parameter.Name))
                {
                    res.Add("There is already a parameter with that name");
                }

                if (allParameters.Any(p => p.ParameterKind == ParameterKind.Output))
                {
                    if (parameter.ParameterKind == ParameterKind.FormData)
                    {
                        res.Add("There can not be a parameter of kind 'Form' when there is a 'Body' parameter. " +
                                                         "'" + allParameters.FirstOrDefault(p => p.ParameterKind == ParameterKind.Body)
                                                                 ?.Name + "' is of kind " +
                                                         "'Body'. ");
                    }
                }
            }


            // Object bodies, and below Object internal parameters, need a Model other than null
            // and Model.None.
            if (parameter is BodyParameter bp)
            {
                if (bp.BodyParameterType == BodyParameterType.Object)
                {
                    if (bp.Model == null || bp.Model == Model.None)
                    {
                        res.Add("A 'Body' parameter of kind Object must have a Model.");
                    }
                }
            }

            if (parameter is InternalParameter ip)
            {
                if (ip.InternalParameterType == InternalParameterType.Object)
                {
                    if (ip.Model == null || ip.Model == Model.None)
                    {
                        res.Add("A 'Internal' parameter of kind Object must have a Model.");
                    }
                }
            }

            if (parameter is OutputParameter outputParameter)
            {
                // -1 passes this check; only values below it are rejected.
                if (outputParameter.HttpStatusCode < -1)
                {
                    res.Add("Output parameter must have a HTTP status code");
                }
                if (outputParameter.OutputParameterType == OutputParameterType.Object)
                {
                    //Not 100% sure that this validation below will hold... It could be perfectly legit that an operation responds with an empty body to a 200 OK
                    //and then gives an object based response with a 400.
                    if (outputParameter.Model == null || outputParameter.Model == Model.None)
                    {
                        res.Add("Please provide a model if output is Object");
                    }
                }

                if(allParameters != null)
                {
                    // Two outputs may share a status code only when their Priority values differ.
                    if(allParameters.OfType<OutputParameter>().Any(p=> p.HttpStatusCode == outputParameter.HttpStatusCode && p.Priority == outputParameter.Priority))
                    {
                        res.Add("There is already an output with that status code and priority defined");
                    }
                }
            }

            return res;
        }

        #region Support for ParameterKind.Body specification
        //Some ugly lines concerning 1-line controls.

        internal Control GetItemControl(List<Model> availableModels, Action callbackWhenButtonClicked, TreeNode treeNode = null)
        {
            // Creates Item when missing and reports that through notPreviouslySpecified, so the
            // label reads "(not specified)"; CanBeModel is refreshed from the subclass on each
            // call, as in GetDotNetTypeName.
            bool notPreviouslySpecified = false;
            if (Item == null)
            {
                Item = new ParameterItem();
                notPreviouslySpecified = true;
            }

            Item.CanBeModel = this is BodyParameter || this is OutputParameter;
            return this.GetEditItemPanel(Item, availableModels, notPreviouslySpecified, callbackWhenButtonClicked, treeNode);
        }

        /// <summary>
        /// Builds the one-line row for an array item: a label naming the item's type and an edit
        /// button that opens a modal editor. The editor grid is configured by the local Setup,
        /// which hides every ParameterItem property and reveals those matching the item's type.
        /// Nested arrays recurse into this method for their own Item. After the dialog closes,
        /// callbackWhenButtonClicked lets the owner refresh.
        /// </summary>
        protected virtual Panel GetEditItemPanel(ParameterItem parameterItem, List<Model> availableModels, bool notPreviouslySpecified, Action callbackWhenButtonClicked, TreeNode treeNode)
        {
            var itemGrid = new AmazingPropertyGrid();

            // A null item yields a red placeholder panel instead of an editor.
            if (parameterItem == null)
            {
                var nullRes = new Panel();
                nullRes.Dock = DockStyle.Fill;
                nullRes.Size = new Size(100, 100);
                nullRes.BackColor = Color.Red;
                return nullRes;

            }
            else
            {
                var res = ReusableControls.GetRowPanel();

                var editArrayItemButton = ReusableControls.GetEditButton();
                var pickArrayItemLabel = ReusableControls.GetLeftLabel(editArrayItemButton);
                pickArrayItemLabel.Text = "Array item";
                // The label suffix is "(not specified)" for a just-created item, the model name
                // for a model-capable Object item, the body item type for other model-capable
                // items, and ParameterType otherwise. For example, an Integer item on a query
                // parameter reads "Array item (Integer)".
                if (notPreviouslySpecified)
                {
                    pickArrayItemLabel.Text += " (not specified)";
                }
                else if (parameterItem.CanBeModel && parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                {
                    pickArrayItemLabel.Text += " (" + parameterItem.Model.Name + ")";
                }
                else if (parameterItem.CanBeModel)
                    pickArrayItemLabel.Text += " (" + parameterItem.ParameterItemTypeForBody.ToString() + ")";
                else
                {
                    pickArrayItemLabel.Text += " (" + parameterItem.ParameterType.ToString() + ")";
                }

                // Rebuilds the item grid's adapter from scratch; it runs on each button click and
                // on every item type change, so the revealed properties follow the current type.
                void Setup()
                {
                    var newAdapter = new SortedReflectingPropertyGridAdapter(parameterItem, null);
                    itemGrid.CategoryComparer = new SortOrderComparer()
                    {
                        SortOrder = { "Data type" }
                    };
                    newAdapter.NameComparer = new SortOrderComparer()
                    {
                        SortOrder =
                            {
                                "Type", "Type format"
                            }
                    };
                    foreach (PropertyInfo prop in typeof(ParameterItem).GetProperties(BindingFlags.Public | BindingFlags.Instance)) newAdapter.IgnoreProperties.Add(prop);

                    // Nested arrays reveal Item and UniqueItems. The collection format shown
                    // depends on the owner's kind: CollectionFormat for form, query and body,
                    // PathParameterCollectionFormat for path, and none for the others.
                    if (parameterItem.ParameterType == ParameterItemType.Array || (parameterItem.CanBeModel && parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Array))
                    {
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.Item));

                        if (this.ParameterKind == ParameterKind.FormData || this.ParameterKind == ParameterKind.Query || this.ParameterKind == ParameterKind.Body)
                        {
                            newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.CollectionFormat));
                        }
                        else if (this.ParameterKind == ParameterKind.Path)
                        {
                            newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.PathParameterCollectionFormat));
                        }

                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.UniqueItems));
                    }

                    // Numeric items reveal their bounds and format; ParameterItem names its
                    // exclusive flags ExclusiveMaximum and ExclusiveMinimum, hence the literal
                    // names.
                    if ((!parameterItem.CanBeModel && parameterItem.ParameterType == ParameterItemType.Number) ||
                        parameterItem.ParameterType == ParameterItemType.Integer ||
                        (parameterItem.CanBeModel && parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Number) ||
                        parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Integer)
                    {
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Maximum));
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Minimum));
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == "ExclusiveMaximum");
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == "ExclusiveMinimum");
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterFormat));
                    }

                    // String items reveal Pattern, the length limits, the format and EnumMembers.
                    if ((!parameterItem.CanBeModel && parameterItem.ParameterType == ParameterItemType.String) ||
                        (parameterItem.CanBeModel && parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.String))
                    {
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(Pattern));
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(MaxLength));
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(MinLength));
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterFormat));
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(EnumMembers));
                    }

                    // Model-capable items pick their type through ParameterItemTypeForBody and
                    // show Model only for Object; other items use ParameterType.
                    if (parameterItem.CanBeModel)
                    {
                        if (parameterItem.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                        {
                            newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.Model));
                        }
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.ParameterItemTypeForBody));
                    }
                    else
                    {
                        newAdapter.IgnoreProperties.RemoveAll(p => p.Name == nameof(ParameterItem.ParameterType));
                    }

                    newAdapter.BeforeDisplayProperty += delegate (object sender1, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs propertyEventArgs)
                    {
                        if (propertyEventArgs.PropertyInfo.Name == nameof(ParameterItem.Model))
                        {
                            propertyEventArgs.Control = ReusableControls.GetModelSelectionControl(availableModels, parameterItem.Model, (model) =>
                            {
                                parameterItem.Model = model;
                            }, false, true, false, null);
                        }

                        // A missing nested item is created with the parent's CanBeModel. The
                        // nested row's callback re-runs this Setup so the parent grid picks up the
                        // change.
                        if (propertyEventArgs.PropertyInfo.Name == nameof(ParameterItem.Item))
                        {
                            bool itemNotPreviouslySpecified = false;
                            if (parameterItem.Item == null)
                            {
                                parameterItem.Item = new ParameterItem() { CanBeModel = parameterItem.CanBeModel };
                                itemNotPreviouslySpecified = true;
                            }
                            var recursionPanel = GetEditItemPanel(parameterItem.Item, availableModels, itemNotPreviouslySpecified, () =>
                            {
                                Setup();
                            }, treeNode);
                            propertyEventArgs.Control = recursionPanel;
                        }

                        // EnumMembers is edited in a small dialog with one member per line.
                        if (propertyEventArgs.PropertyInfo.Name == nameof(ParameterItem.EnumMembers))
                        {
                            var panel = ReusableControls.GetRowPanel();

                            var editButton = ReusableControls.GetEditButton();

                            Label leftLabel2 = ReusableControls.GetLeftLabel(editButton);
                            leftLabel2.AutoEllipsis = true;
                            leftLabel2.Text = parameterItem.EnumMembers != null && parameterItem.EnumMembers.Any() ? String.Join(",", parameterItem.EnumMembers) : "Not specified";

                            panel.Controls.Add(leftLabel2);
                            panel.Controls.Add(editButton);

                            editButton.Click += delegate (object sender11, EventArgs args11)
                            {
                                // The dialog takes its icon and font from the active form when
                                // there is one, and otherwise uses a fixed Segoe UI font.
                                Form f = new Form()
                                {
                                    Size = new Size(450, 550),
                                    Icon = Form.ActiveForm?.Icon,
                                    ControlBox = false,
                                    Font = Form.ActiveForm?.Font ?? new Font("Segoe UI", 8.75f, FontStyle.Regular, GraphicsUnit.Point, 0),
                                    Padding = new Padding(9),
                                    StartPosition = FormStartPosition.CenterParent,
                                    Text = "Available options",
                                    FormBorderStyle = FormBorderStyle.SizableToolWindow
                                };
                                TextBox tb = new TextBox() { Multiline = true, Dock = DockStyle.Fill };
                                tb.Lines = parameterItem.EnumMembers;
                                Button okButton = new Button() { Text = "OK", Dock = DockStyle.Right };
                                Button cancelButton = new Button() { Text = "Cancel", Dock = DockStyle.Right };
                                Panel p = new Panel() { Padding = new Padding(0, 0, 0, 9), Dock = DockStyle.Fill };
                                p.Controls.Add(tb);
                                Panel bottomPanel = new Panel() { Height = 32, Padding = new Padding(9, 0, 0, 9), Dock = DockStyle.Bottom };
                                bottomPanel.Controls.Add(okButton);
                                bottomPanel.Controls.Add(cancelButton);
                                bool userPressedOk = false;
                                // userPressedOk tells OK apart from Cancel; only OK writes the
                                // members back.
                                okButton.Click += (object sender2, EventArgs args2) => { userPressedOk = true; f.Close(); };
                                cancelButton.Click += (object sender3, EventArgs args3) => { userPressedOk = false; f.Close(); };
                                f.Controls.Add(p);
                                f.Controls.Add(bottomPanel);
                                f.ShowDialog();
                                if (userPressedOk)
                                {
                                    // Lines are trimmed, blank lines are dropped and duplicates
                                    // are removed, so " a", "b", "", "a" becomes ["a", "b"]. The
                                    // item grid is then rebuilt to show the new list.
                                    parameterItem.EnumMembers = tb.Lines.Select(s => s.Trim()).Where(s => s.Length > 0).Distinct().ToArray();
                                    Setup();
                                }
                            };

                            propertyEventArgs.Control = panel;
                        }
                    };
                    // Changing either type selector rebuilds the item grid.
                    newAdapter.RegisterForPropertyChangeNotification(nameof(ParameterItem.ParameterType), delegate (object o1) { Setup(); });
                    newAdapter.RegisterForPropertyChangeNotification(nameof(ParameterItem.ParameterItemTypeForBody), delegate (object o1) { Setup(); });

                    itemGrid.PropertyGridAdapter = newAdapter;
                }



                // Setup runs before the dialog opens so the grid matches the item's current type.
                // The validator accepts any input, and the callback runs however the dialog was
                // closed.
                editArrayItemButton.Click += delegate (object o, EventArgs eventArgs)
                {
                    Setup();
                    UISupport.ShowEditItemForm<ParameterItem>(parameterItem, null, "Specify array item", itemGrid, (item, list) => { return new List<string>(); });
                    callbackWhenButtonClicked();
                };
                res.Controls.Add(pickArrayItemLabel);
                res.Controls.Add(editArrayItemButton);
                return res;
            }
        }
        #endregion Support for ParameterKind.Body specification

        #region Equals, etc.

        /// <summary>
        /// Value comparison over the data members: EnumMembers must both be null or equal element
        /// by element in order, and then each listed property must match, with strings compared
        /// ordinally. ClassName and ExtensionData are not compared, so two parameters with
        /// different generated class names can still be equal.
        /// </summary>
        public bool Equals(Parameter other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;

            if (this.EnumMembers == null && other.EnumMembers != null)
                return false;
            if (this.EnumMembers != null && other.EnumMembers == null)
                return false;
            if (this.EnumMembers != null && other.EnumMembers != null && !this.EnumMembers.SequenceEqual(other.EnumMembers))
                return false;

            return string.Equals(Reference, other.Reference) &&
                   this.ComputedParameterCode == other.ComputedParameterCode &&
                   IsConstant == other.IsConstant &&
                   this.ParameterKind == other.ParameterKind &&
                   string.Equals(Name, other.Name) &&
                   string.Equals(DisplayName, other.DisplayName) &&
                   string.Equals(Description, other.Description) &&
                   this.ParameterType == other.ParameterType &&
                   string.Equals(ParameterFormat, other.ParameterFormat) &&
                   IsMandatory == other.IsMandatory && string.Equals(Pattern, other.Pattern) &&
                   MaxLength == other.MaxLength && MinLength == other.MinLength && Maximum == other.Maximum &&
                   Minimum == other.Minimum && IsExclusiveMaximum == other.IsExclusiveMaximum &&
                   IsExclusiveMinimum == other.IsExclusiveMinimum && UniqueItems == other.UniqueItems &&
                   CollectionFormat == other.CollectionFormat && Equals(
                       Item, other.Item) && AllowEmptyValue == other.AllowEmptyValue &&
                   IsEmptyValue == other.IsEmptyValue && string.Equals(DefaultValue, other.DefaultValue) &&
                   MinItems == other.MinItems && MaxItems == other.MaxItems && IsArray == other.IsArray;
        }

        /// <summary>
        /// Requires the exact same runtime type, so a QueryParameter never equals a FormParameter
        /// even with identical values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((Parameter)obj);
        }

        /// <summary>
        /// A constant hash keeps GetHashCode consistent with Equals however the mutable properties
        /// change, at the cost of every instance sharing one hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }

        /// <summary>
        /// object.Equals handles null on either side and then calls the overridden Equals(object),
        /// so == and != compare values rather than references.
        /// </summary>
        public static bool operator ==(Parameter left, Parameter right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Parameter left, Parameter right)
        {
            return !Equals(left, right);
        }
        #endregion Equals, etc.

        #region Clone
        /// <summary>
        /// We clone parameters when we exchange technique for a node.
        /// </summary>
        public T Clone<T>() where T : Parameter
        {
            // Deep copy through a DataContractSerializer round trip of the runtime type, so only
            // data members and extension data are carried over. The copy gets an empty Reference,
            // which makes it local, and an empty ClassName, which is regenerated on first read.
            // Any ComputedParameterCode gets a fresh identifier. The result is null when the
            // runtime type is not T.
            T clone = default(T);
            System.Runtime.Serialization.DataContractSerializer ser = new System.Runtime.Serialization.DataContractSerializer(this.GetType());
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                ser.WriteObject(ms, this);
                // Rewind so ReadObject starts at the beginning of the serialized data.
                ms.Position = 0;
                clone = ser.ReadObject(ms) as T;
                if (clone != null)
                {
                    clone.Reference = string.Empty;
                    clone.ClassName = string.Empty;
                    if (clone.ComputedParameterCode != null)
                        clone.ComputedParameterCode.Identifier = "ComputedParameter_" + Guid.NewGuid().ToString("N");
                }
            }
            return clone;
        }

        /// <summary>
        /// We clone parameters when we exchange technique for a node.
        /// </summary>
        public Parameter Clone()
        {
            // The same copy as Clone<T> without a target type; the result has the runtime type of
            // this instance.
            Parameter clone = null;
            System.Runtime.Serialization.DataContractSerializer ser = new System.Runtime.Serialization.DataContractSerializer(this.GetType());
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                ser.WriteObject(ms, this);
                ms.Position = 0;
                clone = ser.ReadObject(ms) as Parameter;
                if (clone != null)
                {
                    clone.Reference = string.Empty;
                    clone.ClassName = string.Empty;
                    if (clone.ComputedParameterCode != null)
                        clone.ComputedParameterCode.Identifier = "ComputedParameter_" + Guid.NewGuid().ToString("N");
                }
            }
            return clone;
        }
        #endregion Clone
    }
}
