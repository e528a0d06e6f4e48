/*
 * Describes one field of a connector data model and carries it between JSON schema import,
 * reflection import, the property-grid editor and the C# text used in the middleware.
 * FromJsonProperty (recursing through FromJsonProperties for nested objects) and FromType build
 * parameters and add any EnumModel or Model they create to the lists or project the caller passes
 * in, so later parameters can reuse them. SetupForPropertyGrid wraps the parameter in a reflecting
 * adapter whose visible rows AdjustAdapterBasedOnParameterType recomputes after every type or
 * array change. Setters for Name, DisplayName, type, IsArray and Model raise Changed. Equality
 * compares almost every setting and walks member lists positionally; Clone is a DataContract round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using NJsonSchema;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;

namespace ElbeRix.Flow.Connector.Rest.Configuration {
  /// <summary>
  /// Model parameter
  /// </summary>
  [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
  public class ModelParameter : IEquatable<ModelParameter>, IModelParameterContainer {
    /// <summary>
    /// Event arguments for change event
    /// </summary>
    public class ModelParameterChangeEventArgs : EventArgs {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="modelParameter"></param>
      /// <param name="change"></param>
      public ModelParameterChangeEventArgs(ModelParameter modelParameter, ModelParameterChange change) {
        ModelParameter = modelParameter;
        Change = change;
      }

      /// <summary>
      /// Model parameter that is effected by the change
      /// </summary>
      public ModelParameter ModelParameter { get; }

      /// <summary>
      /// Change that occurred
      /// </summary>
      public ModelParameterChange Change { get; }
    }

    /// <summary>
    /// Occurs when model parameters is changed
    /// </summary>
    public event Action<ModelParameterChangeEventArgs> Changed;

    /// <summary>
    /// Change types
    /// </summary>
    [Flags] public enum ModelParameterChange { Text = 1, Type = 2, MemberAdded = 4, MemberRemoved = 8 }

    /// <summary>
    /// Issue an Changed event
    /// </summary>
    /// <param name="change"></param>
    protected virtual void OnChanged(ModelParameterChange change) => Changed?.Invoke(new ModelParameterChangeEventArgs(null, change));

    /// <summary>
    /// Issue an Changed event
    /// </summary>
    /// <param name="change"></param>
    protected virtual void OnChanged(ModelParameter modelParameter, ModelParameterChange change) => Changed?.Invoke(new ModelParameterChangeEventArgs(modelParameter, change));

    /// <summary>
    /// Get the variable name (used in the middleware, as C#).
    /// 
    /// Can be used with member prefix codes "{0}" when using this in expressions
    /// </summary>
    public string VariableName {
      // Builds a C# identifier from Name. A name that ConnectorProject.IsValidIdentifier rejects
      // gets a leading underscore, and then every run of characters outside letters, digits and
      // underscore collapses to one underscore. For example, if "first-name" is rejected, it
      // becomes "_first-name" and then "_first_name".
      get {
        var valName = Name;
        if (!ConnectorProject.IsValidIdentifier(valName))
          valName = "_" + Name; // We know that we have the prefix character in the Middleware
        // Because the pattern ends in "+", a run such as " - " becomes one underscore, not three.
        return Regex.Replace(valName, @"[^0-9a-zA-Z_]+", "_") ?? "";
      }
    }
    /// <summary>
    /// Variable name base used in expressions (so "&lt;MemberPrefix&gt;{0}" can be used)
    /// </summary>
    public const string VariableNameBase = "";
    private string jsonName;
    private string xmlName;
    private List<ModelParameter> members;
    private string name;
    private string displayName;
    private bool isArray;
    /// <summary>
    /// A newly constructed parameter starts as String. FromJsonProperty and FromType overwrite
    /// this.
    /// </summary>
    private ModelParameterType modelParameterType = ModelParameterType.String;
    private Model model;

    /// <summary>
    /// The XML variable name
    /// </summary>
    [DataMember]
    [Category("Advanced")]
    [DisplayName("Xml name")]
    public string XmlName {
      // While no explicit XML name is stored, the getter follows Name, so renaming the parameter
      // also renames the XML element. Setting null restores that link.
      get => xmlName ?? Name;
      set => xmlName = value;
    }

    /// <summary>
    /// The XML namespace
    /// </summary>
    [DataMember]
    [Category("Advanced")]
    [DisplayName("Xml namespace")]
    public string XmlNamespace { get; set; }

    /// <summary>
    /// The XML node type used when XML serializing the property
    /// </summary>
    [DataMember]
    [Category("Advanced")]
    [DisplayName("Xml Node type")]
    public XmlNodeType XmlNodeType { get; set; }

    /// <summary>
    /// The XML order to be used in middleware.
    /// </summary>
    [DataMember]
    [Category("Advanced")]
    [DisplayName("Xml order")]
    public int XmlOrder { get; set; }

    /// <summary>
    /// The JSON name to be used with the serializer
    /// </summary>
    [DataMember]
    [DisplayName("JSON name")]
    [Category("Advanced")]
    public string JsonName {
      // Falls back to Name in the same way as XmlName. A DataContract round trip writes the
      // fallback value and pins it, so a clone no longer follows later renames.
      get => jsonName ?? Name;
      set => jsonName = value;
    }

    /// <summary>
    /// The behaviour of the parameter when NullValueHandling is set to Include and the data variable value is not supplied
    /// </summary>
    [DataMember]
    [DisplayName("JSON property value requirement")]
    [Category("Advanced")]
    public JSONRequirement JsonNullHandling { get; set; }

    /// <summary>
    /// Default behaviour of nullable properties (ignore or serialize as null).  This behaviour can be changed by
    /// setting the value to include.  Which will serialize the value as null when no other value is available,
    /// and set it to null when deserializing a JSON with the parameter having null as value.  Note the difference in
    /// behaviour between exclude and include, when the value is not available as opposed to available but null
    /// in the JSON.
    /// </summary>
    [DataMember]
    [DisplayName("JSON property null value handling")]
    [Category("Advanced")]
    public JSONNullValueHandling JsonNullValueHandling { get; set; }

    /// <summary>
    /// Whether to treat empty string as null value
    /// </summary>
    [DataMember]
    [DisplayName("JSON treat empty string input as null")]
    [Category("Advanced")]
    public bool JsonTreatEmptyStringInputAsNull { get; set; }

    /// <summary>
    /// Name of the parameter
    /// </summary>
    [DataMember]
    [Category("General")]
    public string Name {
      get => name;
      // Each assignment raises Changed with the Text flag and a null ModelParameter, even when the
      // value is unchanged. Description and the other plain properties raise nothing.
      set {
        name = value;
        OnChanged(ModelParameterChange.Text);
      }
    }

    /// <summary>
    /// Display name
    /// </summary>
    [DataMember]
    [DisplayName("Display name")]
    [Category("General")]
    public string DisplayName {
      get => displayName;
      set {
        displayName = value;
        OnChanged(ModelParameterChange.Text);
      }
    }

    /// <summary>
    /// Description
    /// </summary>
    [DataMember]
    [DisplayName("Description")]
    [Category("General")]
    public string Description { get; set; }

    /// <summary>
    /// Indicates the type of this parameter
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Type")]
    public ParameterType ParameterType { get; set; } = ParameterType.String;
    /// <summary>
    /// Naming mismatch between v1 and v2 API connector, this is the new better name
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Type")]
    public ModelParameterType ModelParameterType {
      get => modelParameterType;
      // Raises Changed with the Type flag. The grid, the tree image and child nodes are refreshed
      // separately by the grid callbacks in SetupForPropertyGrid.
      set {
        modelParameterType = value;
        OnChanged(ModelParameterChange.Type);
      }
    }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Regular expression pattern")]
    [Category("Constraints")]
    public string Pattern { get; set; }
    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Max length")]
    [Category("Constraints")]
    public int? MaxLength { get; set; }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Min length")]
    [Category("Constraints")]
    public int? MinLength { get; set; }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Maximum")]
    [Category("Constraints")]
    public decimal? Maximum { get; set; }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Minimum")]
    [Category("Constraints")]
    public decimal? Minimum { get; set; }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Is exclusive maximum")]
    [Category("Constraints")]
    public bool IsExclusiveMaximum { get; set; }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Is exclusive minimum")]
    [Category("Constraints")]
    public bool IsExclusiveMinimum { get; set; }

    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [DisplayName("Unique items")]
    [Category("Constraints")]
    public bool UniqueItems { get; set; }
    /// <summary>
    /// Format to apply to parameters
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Type format")]
    public string ParameterFormat { get; set; }

    /// <summary>
    /// Content type to apply for file type parameters
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Custom specification")]
    public string CustomSpecification { get; set; }

    /// <summary>
    /// Flags whether the type specified in 'Type' is an array
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Is array (of Model or Type)")]
    public bool IsArray {
      get => isArray;
      // Also raises a Type change, because GetDotNetTypeName and the visible constraint rows
      // depend on whether the parameter is an array.
      set {
        isArray = value;
        OnChanged(ModelParameterChange.Type);
      }
    }

    /// <summary>
    /// Default value to apply if parameter was not provided
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Default value")]
    public string DefaultValue { get; set; }
    /// <summary>
    /// Flags whether the parameter is necessary or is optional
    /// </summary>
    [DataMember]
    [DisplayName("Required")]
    [Category("Constraints")]
    public bool IsMandatory { get; set; } = true;

    /// <summary>
    /// The model this parameter is. If set, Type and Enumeration is not used.
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [Description("The model this parameter is. If set, Type and Enumeration is not used.")]
    public Model Model {
      get => model;
      // Raises a Type change like the other type-shaping setters. EnumModel has no such
      // notification.
      set {
        model = value;
        OnChanged(ModelParameterChange.Type);
      }
    }

    /// <summary>
    /// The enumeration this parameter is bound to. If set, Type is not used.
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Enumeration")]
    [Description("The enumeration this parameter is bound to. If set, Type is not used.")]
    public EnumModel EnumModel { get; set; }

    /// <summary>
    /// The embedded model/model items on this parameter. No additional validation or similar is performed on this
    /// </summary>
    [DataMember]
    [Category("Data type")]
    [DisplayName("Items")]
    public List<ModelParameter> Members {
      // Creates the list on first read, so the getter never returns null. A null assigned here is
      // replaced by a new empty list on the next read.
      get => members ?? (members = new List<ModelParameter>());
      set => members = value;
    }

    /// <inheritdoc />
    public bool IsInherited { get; set; }

    /// <summary>
    /// Gets the .Net type name
    /// </summary>
    /// <returns></returns>
    public string GetDotNetTypeName() {
      // Nullability follows one rule for value types: the plain type is used only when the
      // parameter is mandatory and not an array. For example, Integer with format "int64" and
      // IsMandatory false gives "long?", and Number with any format other than "float" gives
      // "double".
      switch (ModelParameterType) {
        case ModelParameterType.Boolean:
          if (IsMandatory && !IsArray)
            return "bool";
          else
            return "bool?";
        case ModelParameterType.Integer:
          if (ParameterFormat != null && ParameterFormat.Equals("int64", StringComparison.OrdinalIgnoreCase)) {
            if (IsMandatory && !IsArray)
              return "long";
            else
              return "long?";
          } else {
            if (IsMandatory && !IsArray)
              return "int";
            else
              return "int?";
          }
        case ModelParameterType.Number:
          if (ParameterFormat != null && ParameterFormat.Equals("float", StringComparison.OrdinalIgnoreCase)) {
            if (IsMandatory && !IsArray)
              return "float";
            else
              return "float?";
          } else {
            if (IsMandatory && !IsArray)
              return "double";
            else
              return "double?";
          }
        case ModelParameterType.Object:
          return Model?.TypeName ?? "System.Object";
        case ModelParameterType.EmbeddedObject:
          return VariableName;
        case ModelParameterType.String:
          // Date-time strings invert the usual check: the nullable form is used only when the
          // parameter is optional and not an array. A mandatory parameter or an array of dates
          // gives "System.DateTime".
          if (ParameterFormat != null && ParameterFormat.Equals("date-time", StringComparison.OrdinalIgnoreCase)) {
            if (!IsMandatory && !IsArray)
              return "System.DateTime?";
            else
              return "System.DateTime";
          } else {
            return "string";
          }
        case ModelParameterType.Custom:
          // A "bcl:" specification names a .NET type directly: "bcl:System.Guid" yields
          // "System.Guid". Replace removes every occurrence of the marker, not only the leading
          // one. Any other specification, or none, gives "System.Object".
          if (CustomSpecification != null && CustomSpecification.StartsWith("bcl:"))
            return CustomSpecification.Replace("bcl:", "");
          else
            return "System.Object";
        default:
          return "string";
      }
    }

    /// <summary>
    /// Get the defaultValue formatted so it can be used in a .Net language based on the type
    /// </summary>
    public string GetFormattedDefaultValue() {
      // Boolean and number defaults are returned as they are, and a null default stays null. All
      // other types are wrapped in double quotes with backslashes and quotes escaped, so a null
      // default gives an empty string literal.
      switch (ModelParameterType) {
        case ModelParameterType.Boolean:
        case ModelParameterType.Integer:
        case ModelParameterType.Number:
          return DefaultValue;
        default:
          // Example: a default of C:\a"b becomes "C:\\a\"b". Backslashes are escaped first, so the
          // backslashes added for quotes are not doubled again.
          return "\"" + DefaultValue?.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
      }
    }

    /// <summary>
    /// Returns source text naming a Newtonsoft.Json Required member, for use in generated
    /// attributes. NotRequired and any unlisted value map to Required.Default.
    /// </summary>
    internal string GetJSONRequired() => JsonNullHandling switch {
      JSONRequirement.RequiredButCanBeNull => "Newtonsoft.Json.Required.AllowNull",
      JSONRequirement.MustBeDefinedInJSONAndNotNull => "Newtonsoft.Json.Required.Always",
      JSONRequirement.NotRequiredButCannotBeNull => "Newtonsoft.Json.Required.DisallowNull",
      _ => "Newtonsoft.Json.Required.Default",
    };

    /// <summary>
    /// Only Include is emitted explicitly; every other setting yields NullValueHandling.Ignore.
    /// </summary>
    internal string GetJsonNullValueHandling() => JsonNullValueHandling switch {
      JSONNullValueHandling.Include => "Newtonsoft.Json.NullValueHandling.Include",
      _ => "Newtonsoft.Json.NullValueHandling.Ignore",
    };

    /// <summary>
    /// Edits adapter.IgnoreProperties so that only the rows relevant to the current type and array
    /// flag are shown. The blocks run in sequence and later ones override earlier ones. For
    /// example, the String block shows DefaultValue, but the IsArray block hides it again. The
    /// All(...) guards keep an entry from being added twice when this runs repeatedly on the same
    /// adapter, and RemoveAll by name drops every copy.
    /// </summary>
    internal void AdjustAdapterBasedOnParameterType(SortedReflectingPropertyGridAdapter adapter) {
      var ths = GetType();
      // DefaultValue starts hidden for every type and is shown again only by the Number/Integer,
      // String and Boolean blocks.
      adapter.IgnoreProperties.Add(ths.GetProperty("DefaultValue"));
      // Numeric types expose the range bounds, the format and the default. Every other type hides
      // the four range rows.
      if (ModelParameterType == ModelParameterType.Number || ModelParameterType == ModelParameterType.Integer) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "Maximum");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "Minimum");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "IsExclusiveMaximum");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "IsExclusiveMinimum");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "ParameterFormat");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "DefaultValue");
      } else {
        if (adapter.IgnoreProperties.All(p => p.Name != "Maximum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Maximum"));
        if (adapter.IgnoreProperties.All(p => p.Name != "Minimum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Minimum"));
        if (adapter.IgnoreProperties.All(p => p.Name != "IsExclusiveMaximum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("IsExclusiveMaximum"));
        if (adapter.IgnoreProperties.All(p => p.Name != "IsExclusiveMinimum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("IsExclusiveMinimum"));
      }

      // Strings expose pattern, length limits, format and default. Other types hide pattern and
      // length.
      if (ModelParameterType == ModelParameterType.String) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "Pattern");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "MaxLength");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "MinLength");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "ParameterFormat");
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "DefaultValue");
      } else {
        if (adapter.IgnoreProperties.All(p => p.Name != "Pattern"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Pattern"));
        if (adapter.IgnoreProperties.All(p => p.Name != "MaxLength"))
          adapter.IgnoreProperties.Add(ths.GetProperty("MaxLength"));
        if (adapter.IgnoreProperties.All(p => p.Name != "MinLength"))
          adapter.IgnoreProperties.Add(ths.GetProperty("MinLength"));
      }

      // Booleans keep the default but hide the format, which the numeric or string branches above
      // may have just shown.
      if (ModelParameterType == ModelParameterType.Boolean) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "DefaultValue");
        if (adapter.IgnoreProperties.All(p => p.Name != "ParameterFormat"))
          adapter.IgnoreProperties.Add(ths.GetProperty("ParameterFormat"));
      }

      // Arrays hide every scalar constraint and the default and show UniqueItems. Non-arrays hide
      // UniqueItems.
      if (IsArray) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "UniqueItems");
        if (adapter.IgnoreProperties.All(p => p.Name != "DefaultValue"))
          adapter.IgnoreProperties.Add(ths.GetProperty("DefaultValue"));
        if (adapter.IgnoreProperties.All(p => p.Name != "Pattern"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Pattern"));
        if (adapter.IgnoreProperties.All(p => p.Name != "MaxLength"))
          adapter.IgnoreProperties.Add(ths.GetProperty("MaxLength"));
        if (adapter.IgnoreProperties.All(p => p.Name != "MinLength"))
          adapter.IgnoreProperties.Add(ths.GetProperty("MinLength"));
        if (adapter.IgnoreProperties.All(p => p.Name != "Maximum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Maximum"));
        if (adapter.IgnoreProperties.All(p => p.Name != "Minimum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Minimum"));
        if (adapter.IgnoreProperties.All(p => p.Name != "IsExclusiveMaximum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("IsExclusiveMaximum"));
        if (adapter.IgnoreProperties.All(p => p.Name != "IsExclusiveMinimum"))
          adapter.IgnoreProperties.Add(ths.GetProperty("IsExclusiveMinimum"));
      } else {
        if (adapter.IgnoreProperties.All(p => p.Name != "UniqueItems"))
          adapter.IgnoreProperties.Add(ths.GetProperty("UniqueItems"));
      }

      // Only Object shows the Model selector, and it hides the format.
      if (ModelParameterType == ModelParameterType.Object) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "Model");
        if (adapter.IgnoreProperties.All(p => p.Name != "ParameterFormat"))
          adapter.IgnoreProperties.Add(ths.GetProperty("ParameterFormat"));
      } else {
        if (adapter.IgnoreProperties.All(p => p.Name != "Model"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Model"));
      }

      // Only EmbeddedObject shows the inline Members editor.
      if (ModelParameterType == ModelParameterType.EmbeddedObject) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "Members");
        if (adapter.IgnoreProperties.All(p => p.Name != "ParameterFormat"))
          adapter.IgnoreProperties.Add(ths.GetProperty("ParameterFormat"));
      } else {
        if (adapter.IgnoreProperties.All(p => p.Name != "Members"))
          adapter.IgnoreProperties.Add(ths.GetProperty("Members"));
      }

      // For Enum the IsArray row is hidden and EnumModel is shown. For every other type IsArray is
      // shown again.
      if (ModelParameterType == ModelParameterType.Enum) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "EnumModel");
        if (adapter.IgnoreProperties.All(p => p.Name != "IsArray"))
          adapter.IgnoreProperties.Add(ths.GetProperty("IsArray"));
        if (adapter.IgnoreProperties.All(p => p.Name != "ParameterFormat"))
          adapter.IgnoreProperties.Add(ths.GetProperty("ParameterFormat"));
      } else {
        if (adapter.IgnoreProperties.All(p => p.Name != "EnumModel"))
          adapter.IgnoreProperties.Add(ths.GetProperty("EnumModel"));
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "IsArray");
      }

      // CustomSpecification is visible only for Custom, which also hides the format row.
      if (ModelParameterType == ModelParameterType.Custom) {
        adapter.IgnoreProperties.RemoveAll(p => p.Name == "CustomSpecification");
        if (adapter.IgnoreProperties.All(p => p.Name != "ParameterFormat"))
          adapter.IgnoreProperties.Add(ths.GetProperty("ParameterFormat"));
      } else if (adapter.IgnoreProperties.All(p => p.Name != "CustomSpecification"))
        adapter.IgnoreProperties.Add(ths.GetProperty("CustomSpecification"));
    }

    /// <summary>
    /// Sets up the parameter for the UI provided by the sent in PropertyGrid
    /// </summary>
    public void SetupForPropertyGrid(AmazingPropertyGrid amazingPropertyGrid, ConnectorProject project, ModelParameterTreeNode treeNode) {
      // Builds the grid adapter, decides whether it is read-only, and wires the callbacks that
      // rebuild it on type changes and supply custom editors for selected properties. The adapter
      // is assigned to the grid at the end, after the handlers are registered.
      var ths = GetType();
      var weirdSortOrder = new SortOrderComparer();
      // These display names, or property names when no DisplayName attribute exists, are placed at
      // the front of the grid in this order. The comparer is named weirdSortOrder.
      weirdSortOrder.SortOrder.AddRange(new[] {
        ths.GetProperty(nameof(Name))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(Name),
        ths.GetProperty(nameof(DisplayName))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(DisplayName),
        ths.GetProperty(nameof(Description))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(Description),
        ths.GetProperty(nameof(IsMandatory))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(IsMandatory),
        ths.GetProperty(nameof(ModelParameterType))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(ModelParameterType),
        ths.GetProperty(nameof(Model))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(Model),
        ths.GetProperty(nameof(ParameterFormat))?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? nameof(ParameterFormat),
      });

      var gridAdapter = new SortedReflectingPropertyGridAdapter(this, null) { NameComparer = weirdSortOrder };
      gridAdapter.NameComparer = weirdSortOrder;
      // ParameterType and IsInherited are never shown; the type is edited through
      // ModelParameterType.
      gridAdapter.IgnoreProperties.Add(ths.GetProperty("ParameterType"));
      gridAdapter.IgnoreProperties.Add(ths.GetProperty("IsInherited"));

      // XmlOrder is hidden when the project uses CSharpSystemXmlSerializer.
      if (project.XmlOptions.Serializer == XmlSerializer.CSharpSystemXmlSerializer)
        gridAdapter.IgnoreProperties.Add(ths.GetProperty("XmlOrder"));

      // Must run before the first display so the initial rows already match the current type.
      AdjustAdapterBasedOnParameterType(gridAdapter);

      // Parameters inherited from another model are shown read-only.
      if (treeNode.InheritedFrom != null)
        gridAdapter.ReadOnly = true;

      // Walks up through every ancestor tree node. If any ancestor parameter has type Object, the
      // grid becomes read-only. The loop always continues to the root, which is harmless.
      ModelParameterTreeNode t = treeNode;
      while (t != null) {
        t = t.Parent as ModelParameterTreeNode;
        if (t != null && t.ModelParameter.ModelParameterType == ModelParameterType.Object)
          gridAdapter.ReadOnly = true;
      }

      // After a type or array change, the ignore list is recomputed, the items are reloaded, and
      // the adapter is assigned to the grid again so the new rows are drawn.
      gridAdapter.RegisterForPropertyChangeNotification("ModelParameterType", o1 => {
        AdjustAdapterBasedOnParameterType(gridAdapter);
        gridAdapter.ReloadItems();
        amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
      });

      gridAdapter.RegisterForPropertyChangeNotification("IsArray", o1 => {
        AdjustAdapterBasedOnParameterType(gridAdapter);
        gridAdapter.ReloadItems();
        amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
      });

      // Runs for each row before it is drawn and may replace the default editor control. The last
      // step disables any such control when the adapter is read-only.
      gridAdapter.BeforeDisplayProperty += (o2, args) => {
        if (args.PropertyInfo.Name == "Model")
          args.Control = ReusableControls.GetModelSelectionControl(project.Models, Model,
            model => Model = model,
            true, true,
            treeNode.TreeView != null,
            (sender, eventArgs) => {
              // The jump action selects the model in the first ModelTreeNodeRoot of the tree. The
              // navigation flag passed above is true only when the node is attached to a TreeView.
              var modelTreeNode = treeNode.TreeView?.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault();
              modelTreeNode?.FindAndSelectModelTreeNode(Model);
            }
          );
        if (args.PropertyInfo.Name == "EnumModel")
          args.Control = ReusableControls.GetEnumModelSelectionControl(project.EnumModels, EnumModel, enummodel => EnumModel = enummodel);
        // Offers a fixed list of eight types. Array and None are not in it.
        if (args.PropertyInfo.Name == "ModelParameterType") {
          var enumItems = new List<EnumItem> {
            new EnumItem {DisplayValue = "Boolean", Value = ModelParameterType.Boolean},
            new EnumItem {DisplayValue = "Integer", Value = ModelParameterType.Integer},
            new EnumItem {DisplayValue = "Number", Value = ModelParameterType.Number},
            new EnumItem {DisplayValue = "Object", Value = ModelParameterType.Object},
            new EnumItem {DisplayValue = "Object (embedded)", Value = ModelParameterType.EmbeddedObject},
            new EnumItem {DisplayValue = "String", Value = ModelParameterType.String},
            new EnumItem {DisplayValue = "Enum", Value = ModelParameterType.Enum},
            new EnumItem {DisplayValue = "Custom", Value = ModelParameterType.Custom}
          };
          EnumControl ec = new EnumControl(enumItems);
          // Array has no entry, so no item is preselected for it. Otherwise each entry's value is
          // parsed back from its text to find the index of the current type.
          if (ModelParameterType != ModelParameterType.Array)
            ec.SelectedIndex = enumItems.IndexOf(enumItems.First(s => (ModelParameterType)Enum.Parse(typeof(ModelParameterType), s.Value.ToString()) == ModelParameterType));
          ec.SelectedItemChanged += (value, scriptValue) => {
            // An unparseable value leaves the type unchanged. The refresh below still runs,
            // including the tree image and child nodes, which depend on the type.
            if (Enum.TryParse(value.ToString(), out ModelParameterType outs))
              ModelParameterType = outs;

            AdjustAdapterBasedOnParameterType(gridAdapter);
            gridAdapter.ReloadItems();
            treeNode.UpdateImage();
            treeNode.UpdateChildNodes();
            amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
          };
          args.Control = ec;
        }

        if (args.PropertyInfo.Name == "Members") {
          // The members grid is a sub-adapter sharing this read-only state. A deletion reassigns
          // the grid adapter and raises a MemberRemoved change for the removed member.
          var modelParametersAdapter = new ModelParametersAdapter(this, treeNode, deletedMember => {
            amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
            OnChanged(deletedMember, ModelParameterChange.MemberRemoved);
          }, project, gridAdapter.ReadOnly);

          var panel = ReusableControls.GetRowPanel();
          var newButton = ReusableControls.GetEditButton();
          newButton.Text = "NEW";
          // NEW opens a dialog around a fresh parameter that has its own grid and a detached tree
          // node. That node has no TreeView, so the model-jump action is disabled inside the
          // dialog.
          newButton.Click += (o, eventArgs) => {
            ModelParameter buildModelParameter() {
              var modelParameter = new ModelParameter();

              var pg = new AmazingPropertyGrid { CategoryComparer = UISupport.CategorySortOrder, Dock = DockStyle.Fill };
              var tn = new ModelParameterTreeNode(modelParameter, false);

              modelParameter.SetupForPropertyGrid(pg, project, tn);

              // The dialog validates with BasicValidation against this parameter's Members, so
              // duplicate names are rejected only among siblings.
              if (UISupport.ShowEditItemForm(modelParameter, Members, "New Model parameter", pg, BasicValidation)) {
                // JsonName and XmlName already fall back to Name, so these tests pass only when a
                // blank value was typed explicitly. In that case Name is stored, which pins the
                // value.
                if (string.IsNullOrWhiteSpace(modelParameter.JsonName)) modelParameter.JsonName = modelParameter.Name;
                if (string.IsNullOrWhiteSpace(modelParameter.XmlName)) modelParameter.XmlName = modelParameter.Name;

                // The member is added and MemberAdded is raised only after a successful dialog.
                // Cancelling adds nothing.
                Members.Add(modelParameter);
                OnChanged(modelParameter, ModelParameterChange.MemberAdded);

                amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
                return modelParameter;
              } else return null;
            }

            // Whether the dialog was accepted or not, the parent grid gets its adapter back.
            buildModelParameter();
            amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
          };
          panel.Controls.Add(newButton);
          args.Control = panel;
          args.SubAdapter = modelParametersAdapter;
        }

        // The JSON requirement and null-handling rows use fixed labelled lists. The current value
        // is preselected, and First throws if the current value is not in the list.
        if (args.PropertyInfo.Name == "JsonNullHandling") {
          var enumItems = new List<EnumItem> {
            new EnumItem {DisplayValue = "The member is not required", Value = JSONRequirement.NotRequired},
            new EnumItem {DisplayValue = "The member is required but can be null", Value = JSONRequirement.RequiredButCanBeNull},
            new EnumItem {DisplayValue = "The member must be present in the JSON and cannot null", Value = JSONRequirement.MustBeDefinedInJSONAndNotNull},
            new EnumItem {DisplayValue = "The member is not required in the JSON, but cannot be null if it is there", Value = JSONRequirement.NotRequiredButCannotBeNull}
          };
          EnumControl ec = new EnumControl(enumItems);
          ec.SelectedIndex = enumItems.IndexOf(enumItems.First(s => (JSONRequirement)Enum.Parse(typeof(JSONRequirement), s.Value.ToString()) == JsonNullHandling));
          ec.SelectedItemChanged += ec_ValueChanged1;
          args.Control = ec;
        }

        if (args.PropertyInfo.Name == "JsonNullValueHandling") {
          var enumItems = new List<EnumItem> {
            new EnumItem {DisplayValue = "Ignore member", Value = JSONNullValueHandling.Ignore},
            new EnumItem {DisplayValue = "Include member", Value = JSONNullValueHandling.Include}
          };
          EnumControl ec = new EnumControl(enumItems);
          ec.SelectedIndex = enumItems.IndexOf(enumItems.First(s => (JSONNullValueHandling)Enum.Parse(typeof(JSONNullValueHandling), s.Value.ToString()) == JsonNullValueHandling));
          ec.SelectedItemChanged += ec_ValueChanged2;
          args.Control = ec;
        }

        // Only controls supplied here are disabled; rows using the default editor rely on the
        // adapter's own ReadOnly flag.
        if (gridAdapter.ReadOnly && args.Control != null)
          args.Control.Enabled = false;
      };
      // Assigning the adapter makes the grid display it.
      amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
    }

    /// <summary>
    /// The EnumControl handlers parse the selected value's text; text that does not parse leaves
    /// the property unchanged.
    /// </summary>
    private void ec_ValueChanged1(object value, bool scriptValue) {
      if (Enum.TryParse(value.ToString(), out JSONRequirement outs))
        JsonNullHandling = outs;
    }

    private void ec_ValueChanged2(object value, bool scriptValue) {
      if (Enum.TryParse(value.ToString(), out JSONNullValueHandling outs))
        JsonNullValueHandling = outs;
    }

    /// <summary>
    /// Basic validation
    /// </summary>
    public static List<string> BasicValidation(ModelParameter modelParameter, List<ModelParameter> list) {
      // Returns one message per failed rule, so an empty list means the parameter passes. A null
      // or empty name fails the first rule and usually the identifier rule too, giving two
      // messages.
      var errors = new List<string>();

      if (string.IsNullOrEmpty(modelParameter.Name)) errors.Add("Name must be specified");
      // The list must not already contain the parameter being checked, or it would match its own
      // name. The NEW flow calls this before adding the member.
      if (list.Any(m => modelParameter.Name == m.Name)) errors.Add("There is already a model item with that name in the model");
      if (!ConnectorProject.IsValidIdentifier(modelParameter.Name)) errors.Add("Invalid name");

      return errors;
    }

    /// <summary>
    /// To string
    /// </summary>
    public override string ToString() => Name;

    /// <summary>
    /// Create a ModelParameter from a JsonSchemaProperty
    /// </summary>
    internal static ModelParameter FromJsonProperty(string name, JsonSchemaProperty property, List<ResolvedModelAndSchema> definitions, List<EnumModel> existingEnumModelsToConsiderAndAddTo, bool useLargeDataTypes = false, bool setDataTypeToString = false) {
      // Copies schema facts from the property's resolved type schema. Name, XmlName and JsonName
      // all come from the dictionary key, while DisplayName comes from the property's own Name.
      // The JSON type's numeric value is cast directly to both type enums and is refined below.
      var p = new ModelParameter {
        Name = name,
        XmlName = name,
        JsonName = name,
        IsMandatory = property.IsRequired,
        IsArray = property.IsArray,
        Description = property.ActualTypeSchema.Description,
        DisplayName = property.Name,
        ParameterType = (ParameterType)property.ActualTypeSchema.Type,
        ParameterFormat = property.ActualTypeSchema.Format,
        DefaultValue = property.ActualTypeSchema.Default?.ToString(),
        Maximum = property.ActualTypeSchema.Maximum,
        Minimum = property.ActualTypeSchema.Minimum,
        MinLength = property.ActualTypeSchema.MinLength,
        MaxLength = property.ActualTypeSchema.MaxLength,
        Pattern = property.ActualTypeSchema.Pattern,
        UniqueItems = property.ActualTypeSchema.UniqueItems,
        IsExclusiveMaximum = property.ActualTypeSchema.IsExclusiveMaximum,
        IsExclusiveMinimum = property.ActualTypeSchema.IsExclusiveMinimum,
        ModelParameterType = (ModelParameterType)property.ActualTypeSchema.Type,
        JsonNullHandling = JSONRequirement.NotRequired,
        JsonNullValueHandling = JSONNullValueHandling.Ignore,
      };

      // Forcing String wins over the large-type option. Otherwise Integer is widened to "int64"
      // and Number is set to "double", which GetDotNetTypeName turns into long and double.
      if (setDataTypeToString) {
        p.ModelParameterType = ModelParameterType.String;
      } else if (useLargeDataTypes) {
        if (p.ModelParameterType == ModelParameterType.Integer)
          p.ParameterFormat = "int64";

        if (p.ModelParameterType == ModelParameterType.Number)
          p.ParameterFormat = "double";
      }

      // x & (x - 1) clears the lowest set bit, so the result is non-zero only when more than one
      // flag is set. For example, 6 & 5 = 4, so bits 2 and 4 together count as a combined type. A
      // Null flag makes the parameter optional, and the first matching flag in this order is
      // chosen: String, Object, Integer, Number, Boolean.
      if ((p.ModelParameterType & (p.ModelParameterType - 1)) != 0) {
        // we have multiple flags so we need to make sure that the data types are not combined with Null
        // or we'll just use string (it normally means any type really so string is the best guess)
        if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.Null))
          p.IsMandatory = false;

        if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.String))
          p.ModelParameterType = ModelParameterType.String;
        else if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.Object))
          p.ModelParameterType = ModelParameterType.Object;
        else if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.Integer))
          p.ModelParameterType = ModelParameterType.Integer;
        else if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.Number))
          p.ModelParameterType = ModelParameterType.Number;
        else if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.Boolean))
          p.ModelParameterType = ModelParameterType.Boolean;

        // XORs the Enum flag into the chosen type whenever Array is among the flags; if that
        // leaves more than one bit set, the next check turns it into String.
        if (property.ActualTypeSchema.Type.HasFlag(JsonObjectType.Array))
          p.ModelParameterType ^= ModelParameterType.Enum;
      }

      // Any type that still has several flags ends as String.
      if ((p.ModelParameterType & (p.ModelParameterType - 1)) != 0)
        // this is an unspecified type so we'll go with a string as that is likely to be the real datatype
        p.ModelParameterType = ModelParameterType.String;

      // Enumerations are shared. An existing EnumModel is reused only when its member strings
      // match in the same order. Otherwise a new one is created with a name derived from the
      // property name plus "Enum", made unique by GetNextAnonymousModelName, and added to the
      // caller's list so later properties can reuse it.
      if (property.IsEnumeration) {
        // ok so we have an enumeration, is it an existing enumeration in this uber object that we can use a reference to?
        var enumValues = property.Enumeration.Select(em => em.ToString()).ToList();
        var existingEnum = existingEnumModelsToConsiderAndAddTo.FirstOrDefault(em => em.EnumMembers.SequenceEqual(enumValues));
        if (existingEnum == null) {
          existingEnum = new EnumModel {
            EnumMembers = enumValues,
            Name = Model.GetNextAnonymousModelName(existingEnumModelsToConsiderAndAddTo.Select(s => s.Name), property.Name + "Enum")
          };
          existingEnumModelsToConsiderAndAddTo.Add(existingEnum);
        }

        p.EnumModel = existingEnum;
        // The type becomes Enum regardless of the scalar type found above. IsArray still comes
        // from the schema.
        p.ModelParameterType = ModelParameterType.Enum; // list of string
      } else if (property.ActualSchema != null && property.ActualSchema.IsEnumeration) {
        var enumValues = property.ActualSchema.Enumeration.Select(em => em.ToString()).ToList();
        var existingEnum = existingEnumModelsToConsiderAndAddTo.FirstOrDefault(em => em.EnumMembers.SequenceEqual(enumValues));
        if (existingEnum == null) {
          existingEnum = new EnumModel {
            EnumMembers = enumValues,
            Name = Model.GetNextAnonymousModelName(existingEnumModelsToConsiderAndAddTo.Select(s => s.Name), property.Name + "Enum")
          };
          existingEnumModelsToConsiderAndAddTo.Add(existingEnum);
        }

        p.EnumModel = existingEnum;
        p.ModelParameterType = ModelParameterType.Enum; // list of string
      } else {
        // Untyped, object-typed and referenced properties are treated as objects. ActualSchema is
        // non-null in this branch, which the Count check below relies on.
        if (property.ActualSchema != null && (property.Type == JsonObjectType.None || property.Type == JsonObjectType.Object || property.Reference != null)) {
          // this is an object of some kind, possibly a reference to a model we already generated
          p.ModelParameterType = ModelParameterType.Object;
          // A schema with additional properties has no fixed shape, so the parameter points to
          // Model.Undefined.
          if (property.AdditionalPropertiesSchema != null) {
            p.Model = Model.Undefined;
          } else {
            if (property.Reference != null && definitions.Any(d => d.Schema == property.Reference.ActualSchema)) {
              p.Model = definitions.First(d => d.Schema == property.Reference.ActualSchema).Model;
            }

            // A match on the resolved schema runs second, so it replaces a model chosen from the
            // reference. An object with no properties becomes Undefined. Any other object is
            // expanded inline as EmbeddedObject, recursing with the same options and enum list.
            if (property.ActualSchema != null && definitions.Any(d => d.Schema == property.ActualSchema)) {
              p.Model = definitions.First(d => d.Schema == property.ActualSchema).Model;
            } else if (property.ActualSchema.ActualProperties.Count == 0) {
              p.Model = Model.Undefined;
            } else {
              p.ModelParameterType = ModelParameterType.EmbeddedObject;
              p.Members = FromJsonProperties(property.ActualSchema.ActualProperties, definitions, existingEnumModelsToConsiderAndAddTo, useLargeDataTypes, setDataTypeToString);
            }
          }
        } else if (property.IsArray && property.Item != null) {
          // Arrays of objects or references get the same treatment as single objects. IsArray is
          // already true from the initializer, so only the element type is set here.
          if (property.Item.ActualSchema != null) {
            if (property.Item.Type == JsonObjectType.Object || property.Item.Reference != null) {
              // we can describe this
              if (property.AdditionalPropertiesSchema != null) {
                p.Model = Model.Undefined;
              } else {
                // A referenced item with a known definition links to that Model. Any other item,
                // including an unreferenced object, is expanded inline from its properties.
                if (property.Item.Reference != null && definitions.Any(d => d.Schema == property.Item.Reference.ActualSchema)) {
                  p.ModelParameterType = ModelParameterType.Object;
                  p.Model = definitions.First(d => d.Schema == property.Item.Reference.ActualSchema).Model;
                } else {
                  p.ModelParameterType = ModelParameterType.EmbeddedObject;
                  p.Members = FromJsonProperties(property.Item.ActualSchema.ActualProperties, definitions, existingEnumModelsToConsiderAndAddTo, useLargeDataTypes, setDataTypeToString);
                }
              }
            } else {
              // this is an unknown construct for now, use a data type that is related to the type in the item but set it as an array
              p.ModelParameterType = (ModelParameterType)property.Item.ActualSchema.Type;
              // Arrays of scalars take the item's type and format. An untyped item becomes an
              // array of Undefined objects.
              p.ParameterFormat = property.Item.ActualSchema.Format;
              if (p.ModelParameterType == ModelParameterType.None) {
                p.ModelParameterType = ModelParameterType.Object;
                p.Model = Model.Undefined;
              }
            }
          }
        }
      }

      // Last fallback: a type still at None becomes an Undefined object.
      if (p.ModelParameterType == ModelParameterType.None) {
        p.ModelParameterType = ModelParameterType.Object;
        p.Model = Model.Undefined;
      }

      return p;
    }

    /// <summary>
    /// Create a ModelParameter from a Parameter
    /// </summary>
    internal static ModelParameter FromType(Model model, Type type, ConnectorProject v11Proj, List<string> isResolving) {
      // Maps a .NET type to a parameter by reflection. Nullable and non-nullable forms share a
      // branch. New enums and models are added directly to the project. The branch order matters:
      // string is tested before the IEnumerable test it would otherwise match.
      var p = new ModelParameter();
      isResolving.Add(p.Name);

      if (type == typeof(string)) {
        p.ModelParameterType = ModelParameterType.String;
      } else if (type == typeof(int) || type == typeof(short) || type == typeof(int?) || type == typeof(short?)) {
        p.ModelParameterType = ModelParameterType.Integer;
      } else if (type == typeof(long) || type == typeof(long?)) {
        p.ModelParameterType = ModelParameterType.Integer;
        p.ParameterFormat = "int64";
      } else if (type == typeof(decimal) || type == typeof(decimal?) || type == typeof(float) || type == typeof(float?)) {
        // decimal and float both map to Number with format "float", so GetDotNetTypeName returns
        // float for them. double keeps no format and maps back to double.
        p.ModelParameterType = ModelParameterType.Number;
        p.ParameterFormat = "float";
      } else if (type == typeof(bool) || type == typeof(bool?)) {
        p.ModelParameterType = ModelParameterType.Boolean;
      } else if (type == typeof(double) || type == typeof(double?)) {
        p.ModelParameterType = ModelParameterType.Number;
      } else if (type == typeof(DateTime) || type == typeof(DateTime?)) {
        // DateTime is a string with format "date-time". Only the non-nullable form is mandatory,
        // which GetDotNetTypeName turns into System.DateTime, while DateTime? becomes
        // System.DateTime?.
        p.ModelParameterType = ModelParameterType.String;
        p.ParameterFormat = "date-time";
        p.IsMandatory = type == typeof(DateTime);
      } else if (type.IsEnum) {
        p.ModelParameterType = ModelParameterType.Enum;
        var enumValues = Enum.GetNames(type);
        // Reuses a project enum with the same member names in the same order. A new one takes the
        // type's name, followed by a counter from 2 upward if that name is taken: with "Color"
        // present, the new one is "Color2", then "Color3".
        var existing = v11Proj.EnumModels.FirstOrDefault(em => em.EnumMembers.SequenceEqual(enumValues));
        if (existing == null) {
          existing = new EnumModel {
            EnumMembers = enumValues.ToList(),
            Name = type.Name
          };
          var na = existing.Name;
          int i = 2;
          while (v11Proj.EnumModels.Any(em => em.Name == existing.Name)) {
            existing.Name = na + i.ToString();
            i++;
          }

          v11Proj.EnumModels.Add(existing);
        }

        p.EnumModel = existing;
      } else if (type.GetInterface(typeof(IEnumerable<>).Name) != null) {
        // The generic interface is found by its metadata name. Arrays use their element type, and
        // other collections use the first generic argument. The element is mapped recursively and
        // then marked as an array, so nesting collapses: List<int[]> yields one int array
        // parameter.
        var inter = type.IsArray ? type.GetElementType() : type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0];
        p = FromType(model, inter, v11Proj, isResolving);
        p.IsArray = true;
      } else {
        // all that remains is custom objects
        p.ModelParameterType = ModelParameterType.Object;
        // Custom classes are matched to project models by simple type name only, so two classes
        // with the same name in different namespaces share a model.
        var m = v11Proj.Models.FirstOrDefault(mm => mm.Name == type.Name);
        if (m == null) {
          // isResolving holds names currently being built, which breaks cycles. A self-reference
          // points to the model being built, and any other pending name gets an unresolved
          // placeholder instead of recursing again.
          if (isResolving.Contains(type.Name)) {
            // if we have not already resolved the model then we'll make it undefined... for now
            if (model.Name == type.Name)
              m = model;
            else
              m = Model.GetUnresolvedModel(type.Name);
          } else {
            // Unknown types are built recursively and added to the project before this parameter
            // links to them.
            m = Model.FromType(type, v11Proj, isResolving);
            v11Proj.Models.Add(m);
          }
        }
        p.Model = m;
      }

      return p;
    }

    /// <summary>
    /// Maps each schema property, keyed by name, through FromJsonProperty with shared definitions
    /// and enum list, keeping the dictionary's order.
    /// </summary>
    internal static List<ModelParameter> FromJsonProperties(IReadOnlyDictionary<string, JsonSchemaProperty> actualProperties, List<ResolvedModelAndSchema> definitions, List<EnumModel> definedEnumModels, bool useLargeDataTypes = false, bool setDataTypeToString = false) =>
                                     actualProperties.Select(property => FromJsonProperty(property.Key, property.Value, definitions, definedEnumModels, useLargeDataTypes, setDataTypeToString)).ToList();

    /// <summary>
    /// ==
    /// </summary>
    public static bool operator ==(ModelParameter left, ModelParameter right) => Equals(left, right);

    /// <summary>
    /// !=
    /// </summary>
    public static bool operator !=(ModelParameter left, ModelParameter right) => !Equals(left, right);

    /// <summary>
    /// Performs equality check against a specific ModelParameter
    /// </summary>
    public bool Equals(ModelParameter other) {
      // This == calls the static object.Equals, which handles null without calling back into this
      // method.
      if (other == null) return false;
      // Full equality adds the linked Model to the field-and-member comparison.
      return EqualsWhenModelNotConsidered(other, false) && Equals(Model, other.Model);
    }

    /// <summary>
    /// Compares every setting except this parameter's own Model, and skips the four XML settings
    /// when ignoreXml is set. Nested members are compared by position, so the same members in a
    /// different order are not equal.
    /// </summary>
    internal bool EqualsWhenModelNotConsidered(ModelParameter other, bool ignoreXml = false) {
      bool ExamineMembers(List<Model> alreadyExaminedModels, List<ModelParameter> members, List<ModelParameter> otherMembers) {
        // Lists of different lengths never match. Members that have Models are compared
        // field-by-field without their Models, and then the Models' members are compared once per
        // Model instance. Members without Models use full equality.
        if (members.Count != otherMembers.Count)
          return false;
        for (var i = 0; i < members.Count; i++) {
          var mThis = members[i];
          var mOther = otherMembers[i];
          if (mThis.Model != null && mOther.Model == null)
            return false;
          if (mThis.Model == null && mOther.Model != null)
            return false;
          if (mThis.Model != null && mOther.Model != null) {
            // When we are nested and point to another object we need to make sure we compare them correctly, buuuut
            // we only want to do this once per object, I might to the same in parent items as well since the length
            // of this comparison might be a bit high, I am presuming that the depth us unlikely exceeding 6-8 levels
            // maybe 32 so it should be ok
            if (!ReferenceEquals(mThis.Model, mOther.Model)) {
              if (ReferenceEquals(mThis.Model, this) && !ReferenceEquals(mOther.Model, other))
                return false; // we have incorrect mixed matching!

              // we are not examining the same object, so perform comparison one level only, and compare them
              if (!mThis.EqualsWhenModelNotConsidered(mOther, ignoreXml))
                return false;

              // alreadyExaminedModels is shared across the whole walk, so a model reached again
              // through a cycle is not descended into a second time, which keeps self-referencing
              // models from recursing forever.
              if (alreadyExaminedModels.Any(m => ReferenceEquals(m, mThis.Model)))
                continue;

              alreadyExaminedModels.Add(mThis.Model);
              if (!ExamineMembers(alreadyExaminedModels, mThis.Model.Members, mOther.Model.Members))
                return false;
            }
          } else {
            // Neither member has a Model here, so full equality recurses only into their own
            // member lists.
            if (!Equals(mThis, mOther))
              return false;
          }
        }

        return true;
      }

      if (other is null)
        return false;
      // The same instance is equal without examining any member.
      if (ReferenceEquals(this, other))
        return true;
      if (Members == null && other.Members != null)
        return false;
      if (Members != null && other.Members == null)
        return false;
      // The Members getter creates a list on demand, so in practice both sides reach the
      // positional comparison.
      if (Members != null && other.Members != null) {
        // verify that members match, but avoid circular issues with ==
        var alreadyExamined = new List<Model>();
        if (!ExamineMembers(alreadyExamined, Members, other.Members))
          return false;
      }

      // Strings compare by ordinal value, and nullable numbers are equal when both are null or
      // both hold the same value. XmlName and JsonName compare their effective values, so an unset
      // name equals an explicit name equal to Name. IsInherited is compared even though it is not
      // serialized.
      return (ignoreXml || (string.Equals(XmlName, other.XmlName) && string.Equals(XmlNamespace, other.XmlNamespace) && Equals(XmlNodeType, other.XmlNodeType) && Equals(XmlOrder, other.XmlOrder)))
             && string.Equals(JsonName, other.JsonName) && string.Equals(Name, other.Name)
             && string.Equals(DisplayName, other.DisplayName) && string.Equals(Description, other.Description)
             && ParameterType == other.ParameterType && ModelParameterType == other.ModelParameterType
             && string.Equals(Pattern, other.Pattern) && MaxLength == other.MaxLength && MinLength == other.MinLength
             && Maximum == other.Maximum && Minimum == other.Minimum && IsExclusiveMaximum == other.IsExclusiveMaximum
             && IsExclusiveMinimum == other.IsExclusiveMinimum && UniqueItems == other.UniqueItems
             && string.Equals(ParameterFormat, other.ParameterFormat) && IsMandatory == other.IsMandatory
             && IsArray == other.IsArray && string.Equals(DefaultValue, other.DefaultValue)
             && Equals(EnumModel, other.EnumModel) && Equals(JsonNullHandling, other.JsonNullHandling)
             && Equals(JsonNullValueHandling, other.JsonNullValueHandling)
             && JsonTreatEmptyStringInputAsNull == other.JsonTreatEmptyStringInputAsNull
             && string.Equals(CustomSpecification, other.CustomSpecification)
             && Equals(IsInherited, other.IsInherited)
          ;
    }

    /// <summary>
    /// Performs equality check
    /// </summary>
    public override bool Equals(object obj) {
      if (obj is null) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact runtime type check, so an instance of a derived class never equals a base
      // instance. GetHashCode returns the same constant for every instance, which stays consistent
      // with this mutable equality.
      if (obj.GetType() != GetType()) return false;
      return Equals((ModelParameter)obj);
    }

    /// <summary>
    /// Get the hash code
    /// </summary>
    public override int GetHashCode() => -1;

    /// <summary>
    /// Create a clone of the object
    /// </summary>
    public ModelParameter Clone() {
      // Copies by DataContract serialization, so only DataMember properties survive. IsInherited
      // resets to false and Changed has no subscribers. IsReference keeps shared or circular
      // references within the graph shared in the copy. Linked Model and EnumModel objects are
      // copied too, not shared with the original.
      using (var memoryStream = new System.IO.MemoryStream()) {
        var serializer = new DataContractSerializer(GetType());
        serializer.WriteObject(memoryStream, this);
        memoryStream.Position = 0;
        // The stream is rewound before reading. The result is a new object graph with no events
        // attached.
        return serializer.ReadObject(memoryStream) as ModelParameter;
      }
    }
  }
}
