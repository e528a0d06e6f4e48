/*
 * Event handlers for the operation-definition form that keep the connector tree view in step with
 * edits to operations and models. One turns a query parameter into a multi-valued array parameter
 * and swaps its tree node. Several reselect and expand the node of an affected operation parameter
 * or a duplicated container. One collects fixes for a member-name clash with embedded objects, and
 * one turns a model parameter into an embedded object and drops its model from both the tree and
 * the model list. All of them work on treeViewConnectorOverview and find nodes through
 * FindOperationTreeNode and FindContainerTreeNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Connector.Rest.Configuration;

using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Framework.Json;
using System.Net.Http;
using System.Diagnostics;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : System.Windows.Forms.Form
    {
        /// <summary>
        /// Keeps name and description but takes the array item type by casting the old query
        /// parameter type to ParameterItemType; First throws if the operation has no query
        /// parameter named dp.
        /// </summary>
        private void AdjustQueryParameterMode(Operation operation, string dp)
        {
            var parameter = operation.Input.QueryParameters.First(p => p.Name == dp);
            var newParameter = new QueryParameter()
            {
                QueryParameterType = QueryParameterType.Array,
                Name = dp,
                Item = new ParameterItem()
                {
                    ParameterType = (ParameterItemType)parameter.QueryParameterType
                },
                CollectionFormat = ParameterCollectionFormat.Multi,
                Description = parameter.Description
            };
            // Removal is by name over AllParameters, so every parameter with this name goes before
            // the single replacement is added.
            operation.Input.AllParameters.RemoveAll(p => p.Name == dp);
            operation.Input.AllParameters.Add(newParameter);

            var operationTreeNode = this.FindOperationTreeNode(operation);
            foreach (var node in operationTreeNode.Nodes.OfType<ParameterTreeNode>().Where(node => node.Parameter.Name == dp))
            {
                operationTreeNode.Nodes.Remove(node);
            }
            operationTreeNode.Nodes.OfType<ParameterTreeNodeRoot>().First().Nodes.OfType<ParameterTreeNode>().Where(p => p.Parameter.Name == dp).ToList().ForEach(operationTreeNode.Nodes.Remove);
            // The new node goes under the operation's first ParameterTreeNodeRoot; First throws if
            // that root is absent.
            operationTreeNode.Nodes.OfType<ParameterTreeNodeRoot>().First().Nodes.Add(new ParameterTreeNode(newParameter));
        }

        private void ParameterTreeNode_ParameterMode(Operation operation, Parameter parameter)
        {
            // Matches by reference to the exact Parameter object, so a parameter replaced by a new
            // instance will not be found and First throws.
            this.treeViewConnectorOverview.SelectedNode = this.FindOperationTreeNode(operation).Nodes.OfType<ParameterTreeNodeRoot>().First().Nodes.OfType<ParameterTreeNode>().First(node => node.Parameter == parameter);
            this.treeViewConnectorOverview.SelectedNode.Expand();
        }

        private void treeView_AfterAdjustItemMode(Operation operation, Parameter parameter)
        {
            this.treeViewConnectorOverview.SelectedNode = this.FindOperationTreeNode(operation).Nodes.OfType<ParameterTreeNodeRoot>().First().Nodes.OfType<ParameterTreeNode>().First(node => node.Parameter == parameter);
            this.treeViewConnectorOverview.SelectedNode.Expand();
        }

        private void treeViewDefinedOperations_AfterDuplicate(OperationContainer duplicate)
        {
            // Selects the node built for the duplicated container so the copy is shown expanded
            // straight away.
            this.treeViewConnectorOverview.SelectedNode = this.FindContainerTreeNode(duplicate);
            this.treeViewConnectorOverview.SelectedNode.Expand();
        }

        private void treeView_AfterDuplicate(OperationContainer duplicate)
        {
            this.treeViewConnectorOverview.SelectedNode = this.FindContainerTreeNode(duplicate);
            this.treeViewConnectorOverview.SelectedNode.Expand();
        }

        /// <summary>
        /// Adds one message with a rename option to retList for each member list, at any depth,
        /// that holds both an embedded object member and a member named Embedded.
        /// </summary>
        private void FindAndResolveCircularModelDependency(Model m, List<Tuple<string, List<ResolvingOption>>> retList)
        {
            void deepFind(List<ModelParameter> members)
            {
                // Returning here also skips the recursion below, so nested lists are only searched
                // beneath a level that itself has an embedded object member.
                if (members.All(m4 => m4.ModelParameterType != ModelParameterType.EmbeddedObject))
                {
                    return;
                }

                var embeddedMember = members.FirstOrDefault(member => member.Name == "Embedded");
                if (embeddedMember != null)
                {
                    var msg = $"Model '{m.Name}' contains member with name Embedded, which cannot co-exist with usage of embedded objects in the same model. Name must be changed. Display name and xml/json properties will not be affected.";
                    var member = embeddedMember;
                    // The rename runs only when the option is chosen, using the captured member
                    // and the model.
                    retList.Add(new Tuple<string, List<ResolvingOption>>(msg, new List<ResolvingOption>
                    {
                        new ResolvingOption("Set new name", () =>
                        {
                            member.JsonName = member.JsonName;
                            member.XmlName = member.XmlName;
                            // Tries Embedded2 first and counts up while the name is taken; for
                            // example, if Embedded2 and Embedded3 exist, the member becomes
                            // Embedded4. Only the model's top-level members are checked for
                            // clashes.
                            int num = 2;
                            member.Name = "Embedded" + num.ToString();
                            List<ModelParameter> list2 = m.Members.Except(Enumerable.Repeat<ModelParameter>(member, 1)).ToList();
                            while (list2.Any((ModelParameter m2) => m2.Name == member.Name))
                            {
                                ModelParameter modelParameter = member;
                                string str = "Embedded";
                                int num2 = num + 1;
                                num = num2;
                                modelParameter.Name = str + num2.ToString();
                            }
                        })
                    }));
                }
                foreach (var parameter in members.Where(m3 => m3.Members != null && m3.Members.Any()))
                {
                    deepFind(parameter.Members);
                }
            }
            deepFind(m.Members);
        }

        private void ModelParameterTreeNode_AfterModelChange(ModelParameter mp, Model model, List<Model> models)
        {
            mp.ModelParameterType = ModelParameterType.EmbeddedObject;
            // Points the parameter at the model's own member list instead of a copy of it.
            mp.Members = mp.Model.Members;
            var root = this.treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault();
            var p = root?.Nodes.OfType<ModelTreeNode>().FirstOrDefault(modelTreeNode => modelTreeNode.Model == model)?.Nodes
                .OfType<ModelParameterTreeNode>().FirstOrDefault(m => m.ModelParameter == mp);
            // If the parameter's tree node is missing, nothing further is done, but the type and
            // members set above stay changed.
            if (p == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }
            p.UpdateImage();
            p.UpdateChildNodes();
            // First throws if the referenced model has no node under the first model root.
            var mptn = this.treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().First().Nodes.OfType<ModelTreeNode>().First(modelTreeNode => modelTreeNode.Model == mp.Model);
            mptn.Parent.Nodes.Remove(mptn);
            models.Remove(mp.Model);
            // The model is removed from the tree and from the list before the reference is
            // cleared, because mp.Model is needed to find both.
            mp.Model = null;
        }
    }
}
