/*
 * Turns JSON object text into a JsonTreeNode tree for display. Each property or array element gets
 * a node named after the property or after "[i]". A scalar value is appended to its node's name.
 * AddJToken adds the node and then calls all three handlers, and only the handler whose cast
 * succeeds acts, because the others get null and return. For example, {"a":[1]} gives root → "a" →
 * "[0]: 1".
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework.Json.JsonReview;

namespace ElbeRix.Framework.Json.JsonReview
{
    public class JsonToTreeNodeConverter
    {
        public static JsonTreeNode LoadJsonToTreeView(string rootName, string json)
        {
            // Blank input yields null rather than an empty tree. Text whose top level is not an
            // object makes JObject.Parse throw.
            if (string.IsNullOrWhiteSpace(json)) return null;
            var rootJsonNode = new JsonTreeNode(rootName);
            var jObject = JObject.Parse(json);
            AddAsJObject(jObject, rootJsonNode);
            return rootJsonNode;
        }

        private static void AddAsJObject(JObject jOobject, JsonTreeNode jsonTreeNode)
        {
            if (jOobject == null) return;
            foreach (var property in jOobject.Properties())
                AddJToken(property.Value, property.Name, jsonTreeNode.Nodes);
        }

        private static void AddAsJArray(JArray array, JsonTreeNode jsonTreeNode)
        {
            if (array == null) return;
            for (int i = 0; i < array.Count; i++)
                AddJToken(array[i], string.Format("[{0}]", i), jsonTreeNode.Nodes);
        }

        public static void AddAsJValue(JValue jValue, JsonTreeNode jsonTreeNode)
        {
            if (jValue == null) return;
            // A JSON null is still a JValue, so its node ends up named "name: " with nothing after
            // the colon.
            jsonTreeNode.Name = string.Format("{0}: {1}", jsonTreeNode.Name, jValue.Value);
        }

        private static void AddJToken(JToken token, string name, ICollection<JsonTreeNode> jsonNodes)
        {
            var jNode = new JsonTreeNode(name);
            jsonNodes.Add(jNode);
            AddAsJValue(token as JValue, jNode);
            AddAsJArray(token as JArray, jNode);
            AddAsJObject(token as JObject, jNode);
        }
    }
}
