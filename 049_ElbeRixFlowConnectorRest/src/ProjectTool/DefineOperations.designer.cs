using System.Linq;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    partial class DefineOperations
    {
        private void treeViewConnectorOverview_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            this.toolTip1.Hide(this);
            var targetPoint = this.treeViewConnectorOverview.PointToClient(new System.Drawing.Point(e.X, e.Y));
            var targetNode = this.treeViewConnectorOverview.GetNodeAt(targetPoint);
            if (targetNode == null)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                return;
            }

            bool copyItemInsteadOfMove = e.KeyState == 8; // CTRL == 8, ALT = 32, CTRL+ALT == 40
            var draggedModelTreeNode = e.Data.GetData(typeof(TreeNodes.ModelTreeNode)) as TreeNodes.ModelTreeNode;
            if (draggedModelTreeNode != null)
            {
                if (!draggedModelTreeNode.Equals(targetNode))
                {
                    if (targetNode is TreeNodes.ModelTreeNodeRoot modelTargetNode)
                    {
                        // remove model from category tree, and make it a root model
                        if (draggedModelTreeNode.Parent is TreeNodes.CategoryTreeNode categoryNode)
                        {
                            draggedModelTreeNode.Model.Categories.Remove(categoryNode.Category);
                            draggedModelTreeNode.Remove();
                            if (draggedModelTreeNode.Model.Categories.Count == 0)
                            {
                                modelTargetNode.Nodes.Add(draggedModelTreeNode);
                            }
                        }
                        return;
                    }
                    else
                    {
                        // move ModelTreeNode to another category node
                        if (!(targetNode is TreeNodes.CategoryTreeNode) && !(targetNode.Parent is TreeNodes.CategoryTreeNode))
                        {
                            return;
                        }

                        var parentCategoryNode = draggedModelTreeNode.Parent as TreeNodes.CategoryTreeNode;
                        if (parentCategoryNode != null && !copyItemInsteadOfMove)
                        {
                            // remove model from current category tree
                            draggedModelTreeNode.Model.Categories.Remove(parentCategoryNode.Category);
                            draggedModelTreeNode.Remove();
                        } 
                        
                        var draggedNodeWasRootNode = !(draggedModelTreeNode.Parent is TreeNodes.CategoryTreeNode);
                        if (draggedNodeWasRootNode)
                        {
                            draggedModelTreeNode.Remove();
                        }
                        else
                        {
                            draggedModelTreeNode = new TreeNodes.ModelTreeNode(draggedModelTreeNode.Model, allowedToEditCategories: false, attachContextMenu: true);
                        }

                        var targetCategoryNode = targetNode as TreeNodes.CategoryTreeNode ?? targetNode.Parent as TreeNodes.CategoryTreeNode;
                        if (targetCategoryNode != null)
                        {
                            if (targetCategoryNode.Nodes.OfType<TreeNodes.ModelTreeNode>().All(m => m.Model != draggedModelTreeNode.Model))
                            {
                                targetCategoryNode.Nodes.Add(draggedModelTreeNode);
                            }
                            if (!draggedModelTreeNode.Model.Categories.Contains(targetCategoryNode.Category))
                            {
                                draggedModelTreeNode.Model.Categories.Add(targetCategoryNode.Category);
                            }

                            targetCategoryNode.Expand();
                            this.treeViewConnectorOverview.SelectedNode = draggedModelTreeNode;
                        }
                    }
                }
            }
            else // move ModelTransformTreeNode to another category node
            {
                var sourceNodeTransformTreeNode = (TreeNodes.ModelTransformTreeNode)e.Data.GetData(typeof(TreeNodes.ModelTransformTreeNode));
                if (sourceNodeTransformTreeNode != null) 
                {
                    if (targetNode is TreeNodes.ModelTransformTreeNodeRoot targetTransform)
                    {
                        // remove transformation from category tree, and make it a root model
                        if (sourceNodeTransformTreeNode.Parent is TreeNodes.CategoryTreeNode targetCategory)
                        {
                            sourceNodeTransformTreeNode.Transform.Categories.Remove(targetCategory.Category);
                            sourceNodeTransformTreeNode.Remove();
                            if (sourceNodeTransformTreeNode.Transform.Categories.Count == 0)
                            {
                                targetTransform.Nodes.Add(sourceNodeTransformTreeNode);
                            }
                        }
                        return;
                    }
                    else
                    {
                        if (sourceNodeTransformTreeNode.Equals(targetNode) || (!(targetNode is TreeNodes.CategoryTreeNode) && !(targetNode.Parent is TreeNodes.CategoryTreeNode)))
                        {
                            return;
                        }

                        // remove transformation from current category tree
                        var parentCategoryNode = sourceNodeTransformTreeNode.Parent as TreeNodes.CategoryTreeNode;
                        if (parentCategoryNode != null && !copyItemInsteadOfMove)
                        {
                            sourceNodeTransformTreeNode.Transform.Categories.Remove(parentCategoryNode.Category);
                            sourceNodeTransformTreeNode.Remove();
                        }

                        var draggedNodeWasRootNode = !(sourceNodeTransformTreeNode.Parent is TreeNodes.CategoryTreeNode);
                        if (draggedNodeWasRootNode)
                        {
                            sourceNodeTransformTreeNode.Remove();
                        }
                        else
                        {
                            sourceNodeTransformTreeNode = new TreeNodes.ModelTransformTreeNode(sourceNodeTransformTreeNode.Transform);
                        }

                        var targetCategoryNode = targetNode as TreeNodes.CategoryTreeNode ?? targetNode.Parent as TreeNodes.CategoryTreeNode;
                        if (targetCategoryNode != null)
                        {
                            if (targetCategoryNode.Nodes.OfType<TreeNodes.ModelTransformTreeNode>().All(m => m.Transform != sourceNodeTransformTreeNode.Transform))
                            {
                                targetCategoryNode.Nodes.Add(sourceNodeTransformTreeNode);
                            }
                            if (!sourceNodeTransformTreeNode.Transform.Categories.Contains(targetCategoryNode.Category))
                            {
                                sourceNodeTransformTreeNode.Transform.Categories.Add(targetCategoryNode.Category);
                            }

                            targetCategoryNode.Expand();
                            this.treeViewConnectorOverview.SelectedNode = sourceNodeTransformTreeNode;
                        }
                    }
                }
            }
        }

        private void modelParserToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var tester = new ModelParsingTester(this.GetCurrentProject(), this.treeViewConnectorOverview);
            tester.ShowDialog(this);
        }

        private void operationDesignerToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            void ShowDesigner(TreeNodes.OperationTreeNode n)
            {
                var designer = new OperationDesigner(this.GetCurrentProject(), n, this.operationProgressInfo);
                designer.ShowDialog(this);

                // some changes made in designer must reflected in the tree view
                UISupport.PopulateTreeViewWithProject(this.treeViewConnectorOverview, ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject.CurrentProject, true);
            };

            if (this.treeViewConnectorOverview.SelectedNode is TreeNodes.OperationTreeNode selectedOperationNode)
            {
                ShowDesigner(selectedOperationNode);
            }
            else if (this.treeViewConnectorOverview.SelectedNode is TreeNodes.ContainerTreeNode selectedContainerNode)
            {
                var treeNode = this.AddNewOperation(selectedContainerNode, selectedContainerNode.Container);
                if (treeNode != null)
                {
                    ShowDesigner(treeNode);
                }
            }
            else
            {
                var treeNode = this.AddNewOperation(this.treeViewConnectorOverview.Nodes.OfType<TreeNodes.ConnectorTreeNode>().First(), ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject.CurrentProject);
                if (treeNode != null)
                {
                    ShowDesigner(treeNode);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
