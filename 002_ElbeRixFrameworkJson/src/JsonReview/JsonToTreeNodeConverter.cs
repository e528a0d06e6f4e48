/*
 * Parses a JSON object into a tree of JsonTreeNode, where each property and array element becomes
 * a child node and scalar values are folded into their node's name. AddJToken creates the node and
 * calls all three typed adders, but only the one matching the token's kind does anything, and the
 * object and array adders recurse back through AddJToken.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.JsonReview
{
    public class JsonToTreeNodeConverter
    {
        public static JsonTreeNode LoadJsonToTreeView(string rootName, string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            var rootNode = new JsonTreeNode(rootName);
            // JObject.Parse throws if the text is not valid JSON or its top level is not an
            // object; blank input has already returned null.
            var jObj = JObject.Parse(json);
            AddAsJObject(jObj, rootNode);

            return rootNode;
        }

        private static void AddAsJObject(JObject? jOobject, JsonTreeNode jsonTreeNode)
        {
            if (jOobject == null)
            {
                return;
            }

            foreach (var prop in jOobject.Properties())
            {
                var name = prop.Name;
                var val = prop.Value;
                AddJToken(val, name, jsonTreeNode.Nodes);
            }
        }

        private static void AddAsJArray(JArray? array, JsonTreeNode jsonTreeNode)
        {
            if (array == null)
            {
                return;
            }

            for (var i = 0; i < array.Count; i++)
            {
                var val = array[i];
                // Array items are named by index, so {"a":[1,2]} gives node "a" with children
                // "[0]: 1" and "[1]: 2".
                AddJToken(val, $"[{i}]", jsonTreeNode.Nodes);
            }
        }

        public static void AddAsJValue(JValue? jValue, JsonTreeNode jsonTreeNode)
        {
            if (jValue == null)
            {
                return;
            }

            // A JSON null is still a JValue, with a null Value, so it renders as "name: " with
            // nothing after the colon.
            jsonTreeNode.Name = string.Format("{0}: {1}", jsonTreeNode.Name, jValue.Value);
        }

        private static void AddJToken(JToken token, string name, ICollection<JsonTreeNode> jsonNodes)
        {
            var jsonTreeNode = new JsonTreeNode(name);
            jsonNodes.Add(jsonTreeNode);

            AddAsJValue(token as JValue, jsonTreeNode);
            AddAsJArray(token as JArray, jsonTreeNode);
            AddAsJObject(token as JObject, jsonTreeNode);
        }
    }

    public class JsonTreeNode
    {
        public JsonTreeNode(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public List<JsonTreeNode> Nodes { get; set; } = new List<JsonTreeNode>();
    }
}
