/*
 * Writes the C# source of one model class in the model namespace, with its DataContract name and
 * XmlRoot taken from the XML type name or else the model name. AppendClass writes one property per
 * own member, each carrying a JSON, DataMember and XML attribute. It recurses for embedded object
 * members, so their classes come out nested inside the class that uses them.
 */
using System.Linq;
using System.Text;
using ClassBuilder;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.CodeGen.Template
{
    /// <summary>
    /// The class of one model, in the generated model namespace: a property per member, named for
    /// JSON (Newtonsoft), XML and data contracts by the member's names; an embedded object member
    /// brings its own nested class.
    /// </summary>
    public class ModelTemplate
    {
        private Model model;

        public void LoadParameters(Model model) => this.model = model;

        public string TransformText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("namespace " + ConnectorProject.ModelNamespace);
            sb.AppendLine("{");
            // Without an XML type name the model name is used, and without an XML namespace an
            // empty one.
            sb.AppendLine($"    [System.Runtime.Serialization.DataContract(Name = {CSharpCode.Literal(model.XmlTypeName ?? model.Name)}, Namespace = {CSharpCode.Literal(model.XmlNamespace ?? "")})]");
            sb.AppendLine($"    [System.Xml.Serialization.XmlRoot({CSharpCode.Literal(model.XmlTypeName ?? model.Name)})]");
            // A model with base Entity and type name Order gives "public partial class Order :
            // Entity"; no base or Model.None gives no base list.
            var baseModel = model.BaseModel != null && model.BaseModel != Model.None ? " : " + model.BaseModel.TypeName : "";
            AppendClass(sb, model.TypeName + baseModel, model.Members, "    ");
            sb.AppendLine("}");
            return sb.ToString();
        }

        private static void AppendClass(StringBuilder sb, string declaration, System.Collections.Generic.IEnumerable<ModelParameter> members, string indent)
        {
            sb.AppendLine($"{indent}public partial class {declaration}");
            sb.AppendLine($"{indent}{{");
            // Inherited members are skipped because the base class already declares them.
            foreach (var member in members.Where(m => !m.IsInherited))
            {
                // The nested class is written just before its property, one level deeper, named by
                // the member's type name so the property's type refers to it.
                if (member.ModelParameterType == ModelParameterType.EmbeddedObject)
                    AppendClass(sb, member.GetDotNetTypeName(), member.Members, indent + "    ");
                var type = member.GetDotNetTypeName();
                var xml = member.XmlNodeType == XmlNodeType.Attribute ? "XmlAttribute" : "XmlElement";
                sb.AppendLine($"{indent}    [Newtonsoft.Json.JsonProperty({CSharpCode.Literal(member.JsonName)})]");
                sb.AppendLine($"{indent}    [System.Runtime.Serialization.DataMember(Name = {CSharpCode.Literal(member.XmlName)}, Order = {member.XmlOrder})]");
                sb.AppendLine($"{indent}    [System.Xml.Serialization.{xml}({CSharpCode.Literal(member.XmlName)})]");
                // An array member adds "[]" to the element type, so an int array member Ids
                // becomes "public int[] Ids { get; set; }".
                sb.AppendLine($"{indent}    public {type}{(member.IsArray ? "[]" : "")} {member.VariableName} {{ get; set; }}");
            }
            sb.AppendLine($"{indent}}}");
        }
    }
}
