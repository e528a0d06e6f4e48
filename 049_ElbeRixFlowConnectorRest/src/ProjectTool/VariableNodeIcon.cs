/*
 * Picks the icon for a tree node from the kind of value its NamedTrinket carries: records, tables
 * and simple values each get their own image, and anything else uses the base NodeIcon image.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Drawing;

#nullable disable

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal class VariableNodeIcon : NodeIcon
    {
        protected override Image GetIcon(TreeNodeAdv node)
        {
            NamedTrinket treeNodeModel = node.Tag as NamedTrinket;

            if (treeNodeModel == null)
                return base.GetIcon(node);

            if (treeNodeModel.Trinket is RecordTrinket)
                return Icons.@record;
            if (treeNodeModel.Trinket is TableTrinket)
                return Icons.application_view_columns;
            if (treeNodeModel.Trinket is SimpleTrinket)
                return Icons.bullet_blue;

            return base.GetIcon(node);
        }
    }
}
