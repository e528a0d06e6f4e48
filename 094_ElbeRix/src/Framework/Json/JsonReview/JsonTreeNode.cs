/*
 * A named display node holding an ordered, initially empty list of child nodes.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Json.JsonReview
{
    public class JsonTreeNode
    {
        public string Name { get; set; }
        public List<JsonTreeNode> Nodes { get; set; }

        public JsonTreeNode(string name)
        {
            Nodes = new List<JsonTreeNode>();
            Name = name;
        }
    }
}
