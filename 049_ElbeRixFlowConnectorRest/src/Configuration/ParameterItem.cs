/*
 * Holds the data type and constraints of one parameter value as an editable, serializable item.
 * FromJsonSchema builds it from an NJsonSchema schema: it copies the limits, nests a child item
 * for arrays, and resolves object types against already defined models or adds anonymous models to
 * the project. GetDotNetTypeName and GetInnerMostType turn the item into C# type names, recursing
 * through Item for arrays. ParameterType drives plain items; when CanBeModel is set,
 * ParameterItemTypeForBody takes over and those methods copy it into ParameterType. Equality
 * compares every setting field by field, recursing into Item and Model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using NJsonSchema;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference keeps shared and cyclic references in the serialized graph, so an item with
    /// several owners is written once and restored as one instance.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class ParameterItem : IEquatable<ParameterItem>
    {
        /// <summary>
        /// Type used by the naming methods while CanBeModel is false; it defaults to String.
        /// </summary>
        [DataMember]
        [Category("Data type")]
        [DisplayName("Type")]
        public ParameterItemType ParameterType { get; set; } = ParameterItemType.String;

        /// <summary>
        /// Type used while CanBeModel is true; its Object member sends type naming to Model instead
        /// of a primitive name.
        /// </summary>
        [DataMember]
        [Category("Data type")]
        [DisplayName("Type")]
        public ParameterItemTypeForBody ParameterItemTypeForBody { get; set; } = ParameterItemTypeForBody.String;

        public ParameterItem()
        {

        }

        /// <summary>
        /// This is not a DataMember, so it is not serialized and reads false after deserialization;
        /// it decides which of the two type properties the naming methods follow.
        /// </summary>
        public bool CanBeModel { get; set; }

		/// <summary>
		/// GetDotNetTypeName compares this case-insensitively with int64, float and date-time; any
		/// other value keeps the default type for the kind.
		/// </summary>
		[DataMember]
		[Category("Data type")]
        [DisplayName("Type format")]
		[ApplicableForParameterItemType(ParameterItemType.String)]
		[ApplicableForParameterItemType(ParameterItemType.Integer)]
		[ApplicableForParameterItemType(ParameterItemType.Number)]
		public string ParameterFormat { get; set; }

        [DataMember]
        [DisplayName("Regular expression pattern")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.String)]
        public string Pattern { get; set; }

        /// <summary>
        /// Zero stands for no limit: FromJsonSchema stores 0 when the schema gives none, and does
        /// the same for MinLength, Maximum and Minimum.
        /// </summary>
        [DataMember]
        [DisplayName("Max length")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.String)]
		public int MaxLength { get; set; }

        [DataMember]
        [DisplayName("Min length")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.String)]
		public int MinLength { get; set; }

        [DataMember]
        [DisplayName("Maximum")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.Integer)]
        [ApplicableForParameterItemType(ParameterItemType.Number)]
        public decimal Maximum { get; set; }

        [DataMember]
        [DisplayName("Minimum")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.Integer)]
        [ApplicableForParameterItemType(ParameterItemType.Number)]
        public decimal Minimum { get; set; }

        [DataMember]
        [DisplayName("Exclusive maximum")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.Integer)]
        [ApplicableForParameterItemType(ParameterItemType.Number)]
        public bool ExclusiveMaximum { get; set; }

        [DataMember]
        [DisplayName("Exclusive minimum")]
        [Category("Constraints")]
        [ApplicableForParameterItemType(ParameterItemType.Integer)]
        [ApplicableForParameterItemType(ParameterItemType.Number)]
        public bool ExclusiveMinimum { get; set; }

        [DataMember]
        [DisplayName("Unique items")]
        [Category("Array options")]
        [ApplicableForParameterItemType(ParameterItemType.Array)]
		public bool UniqueItems { get; set; }

		/// <summary>
		/// FromJsonSchema always sets Csv here; GetSeparator turns the value into a delimiter.
		/// </summary>
		[DataMember]
        [DisplayName("Array item separation format")]
		[Category("Array options")]
		[ApplicableForParameterItemType(ParameterItemType.Array)]
		public ParameterItemCollectionFormat CollectionFormat { get; set; }

        /// <summary>
        /// The path form of CollectionFormat (shown for path items), mapped as PathParameter maps it.
        /// </summary>
        [DisplayName("Array item separation format")]
        [Category("Array options")]
        public PathParameterCollectionFormat PathParameterCollectionFormat
        {
            // The getter converts by member name and falls back to Csv when the name has no path
            // counterpart; the setter casts by numeric value, so the two enums need matching
            // values.
            get => Enum.TryParse(CollectionFormat.ToString(), out PathParameterCollectionFormat result) ? result : PathParameterCollectionFormat.Csv;
            set => CollectionFormat = (ParameterItemCollectionFormat)value;
        }

        [DataMember]
        [DisplayName("Max items")]
        [Category("Array options")]
        public int MaxItems { get; set; }

    	[DataMember]
		[DisplayName("Min items")]
		[Category("Array options")]
		public int MinItems { get; set; }

        /// <summary>
        /// Ssv gives a space, Tsv a tab and Pipes "|"; every other value, Csv included, gives a
        /// comma.
        /// </summary>
        internal string GetSeparator()
        {
            switch (CollectionFormat)
            {
                case ParameterItemCollectionFormat.Ssv:
                    return " ";
                case ParameterItemCollectionFormat.Tsv:
                    return "\t";
                case ParameterItemCollectionFormat.Pipes:
                    return "|";
                default:
                    return ",";
            }
        }

        /// <summary>
        /// Describes the array element; the naming methods recurse into it for arrays, so it must
        /// be set whenever the type is Array.
        /// </summary>
        [DataMember]
        [Category("Array options")]
        [ApplicableForParameterItemType(ParameterItemType.Array)]
        public ParameterItem Item { get; set; }

		/// <summary>
		/// For a string item, a non-empty list makes GetInnerMostType return the caller's enum
		/// class name; FromJsonSchema stores an empty array when the schema has no enumeration.
		/// </summary>
		[DataMember]
		[DisplayName("Available options")]
		[Category("Data type")]
		[ApplicableForParameterItemType(ParameterItemType.String)]
		public string[] EnumMembers { get; set; }

        [DataMember]
        [DisplayName("Is array of Type")]
        [Category("Data type")]
        public bool IsArray { get; set; }

        /// <summary>
        /// Used for object types; naming reads Model.TypeName, so Model must be set when CanBeModel
        /// is true and the body type is Object.
        /// </summary>
        [DataMember]
        [DisplayName("Model")]
        [Category("Data type")]
        public Model Model { get; set; }

        /// <summary>
        /// Builds the C# type name and appends "[]" once per array level; for example, an Array
        /// whose Item is an Integer with format "int64" yields "long[]".
        /// </summary>
        public string GetDotNetTypeName()
        {
            if (CanBeModel)
            {
                if (ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                {
                    return Model.TypeName;
                }
                else
                {
                    // This writes ParameterType as a side effect: the body type is copied by
                    // numeric value, so later reads of ParameterType see the body type.
                    ParameterType = (ParameterItemType) ParameterItemTypeForBody;
                }
            }
            switch (ParameterType)
			{
				case ParameterItemType.Array:
					// The call recurses until it reaches the first item that is not an array; a
					// null Item at any array level throws.
					return Item.GetDotNetTypeName() + "[]";
				case ParameterItemType.Boolean:
					return "bool";
				case ParameterItemType.Integer:
                    if (ParameterFormat != null && ParameterFormat.Equals("int64", StringComparison.OrdinalIgnoreCase))
                    {
                        return "long";
                    }

                    return "int";
				case ParameterItemType.Number:
                    if (ParameterFormat != null && ParameterFormat.Equals("float", StringComparison.OrdinalIgnoreCase))
                    {
                        return "float";
                    }

                    return "double";
				case ParameterItemType.String:
                    if (ParameterFormat != null && ParameterFormat.Equals("date-time", StringComparison.OrdinalIgnoreCase))
                    {
                        // This yields the fully qualified "System.DateTime" rather than a C#
                        // keyword.
                        return typeof(DateTime).FullName;
                    }

                    return "string";
				// Any type not handled above is named "string".
				default:
					return "string";
			}
		}

		/// <summary>
		/// Walks Item while the body type is Array and reports whether the innermost level is
		/// Object; CanBeModel plays no part here.
		/// </summary>
		public bool InnerMostTypeIsModel => ParameterItemTypeForBody == ParameterItemTypeForBody.Array ? Item.InnerMostTypeIsModel : ParameterItemTypeForBody == ParameterItemTypeForBody.Object;
		/// <summary>
		/// For arrays it follows Item; an Object level returns Model, which may be null, and any
		/// other type returns Model.Undefined.
		/// </summary>
		public Model InnerMostModel => ParameterItemTypeForBody == ParameterItemTypeForBody.Array ? Item.InnerMostModel : ParameterItemTypeForBody == ParameterItemTypeForBody.Object ? Model : Model.Undefined;
		
		/// <summary>
		/// Returns the element type without array brackets; string items with enum members become
		/// enumClassName, and arrays recurse to their innermost item.
		/// </summary>
		public string GetInnerMostType(string enumClassName)
		{
			if (CanBeModel)
            {
                if (ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                {
                    // A model named like Model.Undefined keeps its bare TypeName; any other model
                    // gets the generated namespace prefix, so a TypeName of Pet becomes
                    // ElbeRix.Connector.Generated.Rest.Model.Pet.
                    if (Model.Name == Model.Undefined.Name)
                    {
                        return Model.TypeName;
                    }
                    else
                    {
                        return "ElbeRix.Connector.Generated.Rest.Model." + Model.TypeName;
                    }
                }
                else
                {
                    ParameterType = (ParameterItemType) ParameterItemTypeForBody;
                }
            }
            // This check runs before the array check, so the enum name wins only on a string
            // level; an empty EnumMembers array falls through.
            if (ParameterType == ParameterItemType.String && EnumMembers != null && EnumMembers.Any())
			{
				return enumClassName;
			}

			if (ParameterType == ParameterItemType.Array)
			{
				return Item.GetInnerMostType(enumClassName);
			}

			return GetDotNetTypeName();
		}

		/// <summary>
		/// EnumMembers must match on null-ness and then element by element in order, so null and an
		/// empty array differ, and so do [a, b] and [b, a].
		/// </summary>
		public bool Equals(ParameterItem other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			if (EnumMembers == null && other.EnumMembers != null)
			{
				return false;
			}
			if (EnumMembers != null && other.EnumMembers == null)
			{
				return false;
			}
			if (EnumMembers != null && other.EnumMembers != null)
			{
				if (!EnumMembers.SequenceEqual(other.EnumMembers))
				{
					return false;
				}
			}

			// CanBeModel is compared even though it is not serialized; Item and Model go through
			// object.Equals, which calls their own Equals and compares nested items recursively.
			return CanBeModel == other.CanBeModel && ParameterType == other.ParameterType && ParameterItemTypeForBody == other.ParameterItemTypeForBody && string.Equals(ParameterFormat, other.ParameterFormat) && string.Equals(Pattern, other.Pattern) && MaxLength == other.MaxLength && MinLength == other.MinLength && Maximum == other.Maximum && Minimum == other.Minimum && ExclusiveMaximum == other.ExclusiveMaximum && ExclusiveMinimum == other.ExclusiveMinimum && UniqueItems == other.UniqueItems && CollectionFormat == other.CollectionFormat && Equals(Item, other.Item) && MaxItems == other.MaxItems && MinItems == other.MinItems && IsArray == other.IsArray && Equals(Model, other.Model);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact same runtime type, so a derived instance never equals a base
			// ParameterItem.
			if (obj.GetType() != GetType()) return false;
			return Equals((ParameterItem) obj);
		}

		public override int GetHashCode()
		{
			// Every instance returns the same value, so items that compare equal always share a
			// hash code even after their properties change.
			return -1;
		}

		public static bool operator ==(ParameterItem left, ParameterItem right)
		{
			// The static object.Equals returns true when both sides are null, false when only one
			// is, and otherwise calls the override.
			return Equals(left, right);
		}

		public static bool operator !=(ParameterItem left, ParameterItem right)
		{
			return !Equals(left, right);
		}
        /// <summary>
        /// Builds an item from a schema. definedModels must hold every schema that a reference
        /// points to, and object schemas without a model are added to project as anonymous models.
        /// </summary>
        internal static ParameterItem FromJsonSchema(JsonSchema parameter, List<ResolvedModelAndSchema> definedModels, ConnectorProject project)
        {
	        // Types are matched by enum member name; a name with no match falls back to String,
	        // and the body type below falls back the same way.
	        if (!Enum.TryParse(parameter.ActualSchema.Type.ToString(), out ParameterItemType parameterType))
	        {
		        parameterType = ParameterItemType.String;
	        }

	        if (!Enum.TryParse(parameter.ActualSchema.Type.ToString(), out ParameterItemTypeForBody parameterItemTypeForBody))
	        {
		        parameterItemTypeForBody = ParameterItemTypeForBody.String;
	        }

			// Missing numeric limits become 0; the collection format is fixed to Csv whatever the
			// schema says.
			ParameterItem item = new ParameterItem
            {
                ParameterType = parameterType,
                ParameterItemTypeForBody = parameterItemTypeForBody,
				ParameterFormat = parameter.ActualSchema.Format,
                CollectionFormat = ParameterItemCollectionFormat.Csv,
                MaxLength = parameter.ActualSchema.MaxLength ?? 0,
                MinLength = parameter.ActualSchema.MinLength ?? 0,
                Maximum = parameter.ActualSchema.Maximum ?? 0,
                Minimum = parameter.ActualSchema.Minimum ?? 0,
                ExclusiveMaximum = parameter.ActualSchema.IsExclusiveMaximum,
                ExclusiveMinimum = parameter.ActualSchema.IsExclusiveMinimum,
                Pattern = parameter.ActualSchema.Pattern,
                UniqueItems = parameter.ActualSchema.UniqueItems,
                MaxItems = parameter.ActualSchema.MaxItems,
                MinItems = parameter.ActualSchema.MinItems,
                EnumMembers = parameter.Enumeration.Select(s => s.ToString()).ToArray()
            };

            // Array schemas nest one item per level through recursion on the element schema.
            if (parameter.ActualSchema.IsArray)
            {
                item.Item = ParameterItem.FromJsonSchema(parameter.ActualSchema.Item, definedModels, project);
            }

            // First throws when the referenced schema has no entry in definedModels.
            if (parameter.Reference != null)
            {
                item.Model = definedModels.First(dm => dm.Schema == parameter.Reference.ActualSchema).Model;
            }
			else if (parameter.ActualSchema.Type == JsonObjectType.Object)
            {
				// A model is reused when it is registered for this exact schema; otherwise an
				// anonymous one is created with the next free "ParameterModel" name.
				item.Model = definedModels.FirstOrDefault(dm => dm.Schema == parameter.ActualSchema)?.Model;
                if (item.Model == null)
                {
                    var model = new Model
                    {
                        Name = Model.GetNextAnonymousModelName(project.Models.Select(m => m.Name), "ParameterModel"),
                        Members = ModelParameter.FromJsonProperties(parameter.ActualSchema.ActualProperties, definedModels, project.EnumModels, false, false)
                    };
                    // The returned instance is kept because the sync may hand back a different
                    // model than the one passed in.
                    model = project.SyncModelWithExistingModels(model);
                    item.Model = model;
                }
            }
			else if (parameter.Type == JsonObjectType.Object)
			{
				var model = new Model
				{
					Name = Model.GetNextAnonymousModelName(project.Models.Select(m => m.Name), "ParameterModel"),
					Members = ModelParameter.FromJsonProperties(parameter.ActualSchema.ActualProperties, definedModels, project.EnumModels, false, false)
				};
                model = project.SyncModelWithExistingModels(model);
				item.Model = model;
			}

            return item;
        }
	}
}
