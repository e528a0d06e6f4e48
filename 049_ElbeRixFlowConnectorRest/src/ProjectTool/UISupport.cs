/*
 * Provides WinForms helpers for the project tool: modal pick and edit dialogs, the project tree
 * and its icon list, category grouping, a property grid for headers, and Scintilla editor setup.
 * Each dialog builds a Form in code and wires OK and Cancel through local functions that set a
 * captured result. It then blocks on ShowDialog and returns that result.
 * PopulateTreeViewWithProject fills a TreeView whose icon indexes depend on the order in which
 * LoadImages adds icons, and SetupTreeView swaps folder icons by those same indexes.
 * CategorySortOrder and the C# Scintilla editor are static objects, created on first use and
 * reused after that.
 */
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Framework.Json;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using ElbeRix.Framework.Diagnostic;
using System.Reflection;
using System.Linq.Expressions;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// Has only static members. Its two static fields are built on first use and then shared by
    /// every later call.
    /// </summary>
    class UISupport
    {
        /// <summary>
        /// Cache behind CategorySortOrder. It stays null until that property is first read.
        /// </summary>
        private static SortOrderComparer _sortComp = null;

        /// <summary>
        /// Adds the tree icons in a fixed order, and the trailing numbers are the resulting
        /// ImageList indexes. SetupTreeView's expand and collapse handlers use 0, 19, 20 and 21 by
        /// number, so inserting or reordering an icon shifts every index after it.
        /// </summary>
        private static void LoadImages(ImageList imageList)
        {
            imageList.Images.Add(Icons.Folder_16x);                          // 0
            imageList.Images.Add(Icons.Method_16x);                          // 1
            imageList.Images.Add(Icons.UMLModel_16x);                        // 2
            imageList.Images.Add(Icons.Key_16x);                             // 3
            imageList.Images.Add(Icons.LevelAll_16x);                        // 4
            imageList.Images.Add(Icons.Parameter_16x);                       // 5
            imageList.Images.Add(Icons.InputParameter_16x);                  // 6
            imageList.Images.Add(Icons.OutputParameter_16x);                 // 7
            imageList.Images.Add(Icons.Correlation_16x);                     // 8
            imageList.Images.Add(Icons.Enumerator_16x);                      // 9
            imageList.Images.Add(Icons.OutputGroup_16x);                     // 10
            imageList.Images.Add(Icons.Output_16x);                          // 11
            imageList.Images.Add(Icons.Flip_16x);                            // 12
            imageList.Images.Add(Icons.UMLModelRef_16x);                     // 13
            imageList.Images.Add(Icons.UMLModelRefArray_16x);                // 14
            imageList.Images.Add(Icons.LevelAllArray_16x);                   // 15
            imageList.Images.Add(Icons.UMLModelArray_16x);                   // 16
            imageList.Images.Add(Icons.ModelRefUndefined_16x);               // 17
            imageList.Images.Add(Icons.LevelAll_16xInherited);               // 18
            imageList.Images.Add(Icons.FolderOpen_16x);                      // 19
            imageList.Images.Add(Icons.FilterFolder_16x);                    // 20
            imageList.Images.Add(Icons.FilterFolderOpen_16x);                // 21
        }

        /// <summary>
        /// Shows a selection form which will allow the user to select a single item form a list.
        /// </summary>
        /// <typeparam name="T">Any model with an override for ToString()</typeparam>
        /// <param name="items">The items in the selection list</param>
        /// <param name="header">The header text for the form</param>
        /// <returns>The single selected item of a null object</returns>
        internal static T ShowSelectItemForm<T>(IEnumerable<T> items, string header) where T : class
        {
            // Takes the icon and font from the active form. If no form is active, the icon stays
            // null and an 8.75 pt Segoe UI font (25 × 0.35) is created instead.
            Form f = new Form()
            {
                Size = new System.Drawing.Size(450, 550),
                Icon = Form.ActiveForm?.Icon,
                ControlBox = false,
                Font = Form.ActiveForm?.Font ?? new Font("Segoe UI", 25f * 0.35f, FontStyle.Regular, GraphicsUnit.Point, 0),
                Padding = new System.Windows.Forms.Padding(9),
                StartPosition = FormStartPosition.CenterParent,
                Text = header,
                FormBorderStyle = FormBorderStyle.FixedToolWindow
            };

            ListBox listbox = new ListBox()
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
            };
            // ToArray enumerates items once. The list box shows each item through ToString but
            // keeps the objects themselves, so SelectedItem can be cast back to T.
            listbox.Items.AddRange(items.ToArray());

            // Preselecting the first row lets Enter (the AcceptButton) return it without a click.
            // With an empty list nothing is selected, so OK does nothing and only Cancel or Escape
            // can close the dialog.
            if (listbox.Items.Count > 0)
            {
                listbox.SelectedIndex = 0;
            }

            Button okButton = new Button() { Text = "OK", Dock = DockStyle.Right };
            Button cancelButton = new Button() { Text = "Cancel", Dock = DockStyle.Right };

            Panel panel = new Panel {
                Height = 32,
                Padding = new System.Windows.Forms.Padding(9, 0, 0, 9),
                Dock = DockStyle.Bottom };
            panel.Controls.Add(okButton);
            panel.Controls.Add(cancelButton);

            // Captured by the local handlers below. It stays null unless OK runs while a row is
            // selected, and its final value is the return value.
            T deletedItem = null;

            // Double-click goes through the same OK path, so it also closes the dialog only when a
            // row is selected.
            listbox.MouseDoubleClick += (sender, args) =>
            {
                okButton_Click(sender, null);
            };

            okButton.Click += okButton_Click;

            // A local function, so it can capture listbox, f and the result. When nothing is
            // selected it returns early and the dialog stays open.
            void okButton_Click(object sender1, EventArgs args1)
            {
                if (listbox.SelectedItem != null)
                {
                    deletedItem = listbox.SelectedItem as T;
                }
                else
                {
                    return;
                }

                f.Close();
            }

            cancelButton.Click += cancelButton_Click;

            // Cancel disposes the list box, resets the result to null and closes. Both the button
            // and Escape (the CancelButton) therefore make the method return null.
            void cancelButton_Click(object sender1, EventArgs args1)
            {
                listbox.Dispose();
                deletedItem = null;
                f.Close();
            }

            // The list box is added before the bottom-docked panel. WinForms docks the last-added
            // control first, so the panel takes the bottom strip and the list box fills the space
            // above it.
            f.Controls.Add(listbox);
            f.Controls.Add(panel);

            f.AcceptButton = okButton;
            f.CancelButton = cancelButton;

            // Blocks until a handler closes the form. ControlBox is false, so the title bar offers
            // no close button.
            f.ShowDialog();

            return deletedItem;
        }



        /// <summary>
        /// Shows the same layout with check boxes. Items found in alreadySelectedItems start
        /// checked. On OK it returns the checked items, and on Cancel it returns null, so callers
        /// must tell null (cancelled) apart from an empty sequence (everything unchecked).
        /// </summary>
        internal static IEnumerable<T> ShowSelectItemsForm<T>(IEnumerable<T> items, IEnumerable<T> alreadySelectedItems, string header) where T : class
        {
            Form f = new Form()
            {
                Size = new System.Drawing.Size(450, 550),
                Icon = Form.ActiveForm?.Icon,
                ControlBox = false,
                Font = Form.ActiveForm?.Font ?? new Font("Segoe UI", 25f * 0.35f, FontStyle.Regular, GraphicsUnit.Point, 0),
                Padding = new System.Windows.Forms.Padding(9),
                StartPosition = FormStartPosition.CenterParent,
                Text = header,
                FormBorderStyle = FormBorderStyle.FixedToolWindow
            };

            CheckedListBox listbox = new CheckedListBox()
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
            };

            // The list is built once so that Contains does not re-enumerate the source for every
            // item. Matching uses T's default equality, which is reference equality unless T
            // overrides Equals.
            var alreadyContainsList = alreadySelectedItems.ToList(); 
            foreach (var item in items)
            {
                listbox.Items.Add(item,alreadyContainsList.Contains(item));
            }

            if (listbox.Items.Count > 0)
            {
                listbox.SelectedIndex = 0;
            }

            Button okButton = new Button() { Text = "OK", Dock = DockStyle.Right };
            Button cancelButton = new Button() { Text = "Cancel", Dock = DockStyle.Right };

            Panel panel = new Panel
            {
                Height = 32,
                Padding = new System.Windows.Forms.Padding(9, 0, 0, 9),
                Dock = DockStyle.Bottom
            };
            panel.Controls.Add(okButton);
            panel.Controls.Add(cancelButton);

            // Both buttons close the form the same way, so this flag is the only record that OK
            // was pressed.
            bool userAccepted = false;

            // Double-click accepts the current checks at once. Unlike the single-item dialog, it
            // needs no selected row.
            listbox.MouseDoubleClick += (sender, args) =>
            {
                okButton_Click(sender, null);
            };

            okButton.Click += okButton_Click;
            void okButton_Click(object sender1, EventArgs args1)
            {
                userAccepted = true;
                f.Close();
            }

            cancelButton.Click += cancelButton_Click;

            void cancelButton_Click(object sender1, EventArgs args1)
            {
                f.Close();
            }

            f.Controls.Add(listbox);
            f.Controls.Add(panel);

            f.AcceptButton = okButton;
            f.CancelButton = cancelButton;

            f.ShowDialog();

            if (userAccepted)
            {
                // OfType is lazy, so the checked items are read from the list box when the caller
                // enumerates the result, not at this point.
                return listbox.CheckedItems.OfType<T>();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Overload for types that validate themselves. It forwards to the validator overload and
        /// passes T.Validate(list) as the check.
        /// </summary>
        internal static bool ShowEditItemForm<T>(T item, List<T> allExistingItems, string header, AmazingPropertyGrid amazingPropertyGrid, Icon icon = null, bool isNewItem = true) where T : class, IValidate<T>
        {
            return ShowEditItemForm(item, allExistingItems, header, amazingPropertyGrid, (arg1, list) => arg1.Validate(list), icon, isNewItem);
        }

        /// <summary>
        /// Shows the given property grid in a dialog. It returns true only when the validator
        /// reports no messages after OK or Ctrl+Enter, and false after Cancel.
        /// </summary>
        internal static bool ShowEditItemForm<T>(T item, List<T> allExistingItems, string header, AmazingPropertyGrid amazingPropertyGrid, Func<T, List<T>, List<string>> validator, Icon icon = null, bool isNewItem = true) where T : class
        {
            // Unlike the pick dialogs this form is sizable. KeyPreview lets the form's KeyUp
            // handler see Ctrl+Enter even while a grid editor has focus.
            Form f = new Form()
            {
                Size = new System.Drawing.Size(450, 550),
                Icon = (icon != null) ? icon : Form.ActiveForm?.Icon,
                ControlBox = false,
                Font = Form.ActiveForm?.Font ?? new Font("Segoe UI", 25f * 0.35f, FontStyle.Regular, GraphicsUnit.Point, 0),
                Padding = new System.Windows.Forms.Padding(9),
                StartPosition = FormStartPosition.CenterParent,
                Text = header,
                FormBorderStyle = FormBorderStyle.SizableToolWindow,
                KeyPreview = true,
            };


            // The caller's grid instance is docked into this dialog's panel rather than being
            // created here.
            amazingPropertyGrid.Dock = DockStyle.Fill;

            Button okButton = new Button() { Text = "OK", Dock = DockStyle.Right };
            Button cancelButton = new Button() { Text = "Cancel", Dock = DockStyle.Right };

            // Starts hidden. The Shown handler reveals it and then reassigns the grid adapter.
            Panel panelMain = new Panel()
            {
                Padding = new System.Windows.Forms.Padding(0, 0, 0, 9),
                Dock = DockStyle.Fill,
                Visible = false

            };

            panelMain.Controls.Add(amazingPropertyGrid);

            Panel panel = new Panel
            {
                Height = 32,
                Padding = new System.Windows.Forms.Padding(9, 0, 0, 9),
                Dock = DockStyle.Bottom
            };
            panel.Controls.Add(okButton);

            // When editing an existing item only OK is offered. No CancelButton is set and
            // ControlBox is off, so the dialog can only close through passing validation.
            if (isNewItem)
                panel.Controls.Add(cancelButton);

            // Captured result. It stays false unless validation passes.
            bool itemOk = false; ;

            okButton.Click += okButton_Click;

            void okButton_Click(object sender1, EventArgs args1)
            {
                // The validator gets the edited item and the full existing list. Any messages are
                // joined with CRLF and shown, and the dialog stays open so the user can correct
                // the input.
                List<string> invalidMessages = validator(item, allExistingItems);

                if (invalidMessages.Any())
                {
                    MessageBox.Show(string.Join("\r\n", invalidMessages), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                itemOk = true;
                f.Close();
            }

            cancelButton.Click += cancelButton_Click;

            void cancelButton_Click(object sender1, EventArgs args1)
            {
                itemOk = false;
                f.Close();
            }

            f.Controls.Add(panelMain);
            f.Controls.Add(panel);

            // Runs when the form first appears. It shows the grid panel, then assigns the grid's
            // own adapter back to it so the setter runs again while the grid is visible, then
            // focuses the first row's editor if there is one.
            f.Shown += delegate (object a, EventArgs b)
            {
                panelMain.Show();
                amazingPropertyGrid.PropertyGridAdapter = amazingPropertyGrid.PropertyGridAdapter;

                amazingPropertyGrid.Controls.OfType<PropertyGridRowControl>().FirstOrDefault()?.EditorControl?.Focus();
            };


            // Ctrl+Enter goes through the same validation as the OK button. Plain Enter is left to
            // the grid editors, because no AcceptButton is set.
            f.KeyUp += new KeyEventHandler((sender, args) =>
            {
                if (args.Control && args.KeyCode == Keys.Return)
                {
                    okButton_Click(okButton, EventArgs.Empty);
                }
            });

            // Blocks until a handler closes the form.
            f.ShowDialog();

            return itemOk;
        }

        /// <summary>
        /// Rebuilds the whole tree from the project. It replaces any existing roots with, in order:
        /// the connector (containers, then top-level operations), models, model transforms, enums,
        /// security schemes, global parameters and global outputs. fullTree is passed on to the
        /// operation nodes and the model root.
        /// </summary>
        internal static void PopulateTreeViewWithProject(TreeView treeView, ConnectorProject proj, bool fullTree = true)
        {
            ConnectorTreeNode tn = new ConnectorTreeNode(proj);

            // Only top-level containers are sorted, by Name. Nested containers and operations
            // inside AddContainers keep their project order.
            foreach (OperationContainer container in proj.Containers.OrderBy(c => c.Name))
            {
                ContainerTreeNode childTn = new ContainerTreeNode(container);
                tn.Nodes.Add(childTn);

                AddContainers(container, childTn);
            }

            // Recursive and depth-first: within each container, its child containers come before
            // its operations.
            void AddContainers(OperationContainer container, TreeNode containerNode)
            {
                foreach (OperationContainer childContainer in container.Containers)
                {
                    var childContainerNode = new ContainerTreeNode(childContainer);
                    containerNode.Nodes.Add(childContainerNode);

                    AddContainers(childContainer, childContainerNode);
                }

                foreach (Operation childOperation in container.Operations)
                {
                    containerNode.Nodes.Add(new OperationTreeNode(childOperation, fullTree));
                }
            }

            // Top-level operations are sorted by DisplayName and placed after all containers.
            foreach (Operation operation in proj.Operations.OrderBy(o => o.DisplayName))
            {
                tn.Nodes.Add(new OperationTreeNode(operation, fullTree));
            }

            // The existing roots are removed, so repeated calls replace the tree rather than add
            // to it.
            treeView.Nodes.Clear();

            treeView.Nodes.Add(tn);


            var modelsRootNode = new ModelTreeNodeRoot(proj);
            modelsRootNode.RefreshChildren(fullTree);

            treeView.Nodes.Add(modelsRootNode);

            var modelTransformsRootNode = new ModelTransformTreeNodeRoot(proj);
            modelTransformsRootNode.RefreshChildren();

            treeView.Nodes.Add(modelTransformsRootNode);

            var enumModelsRootNode = new EnumModelTreeNodeRoot(proj);

            foreach (EnumModel enumModel in proj.EnumModels)
            {
                enumModelsRootNode.Nodes.Add(new EnumModelTreeNode(enumModel));
            }

            treeView.Nodes.Add(enumModelsRootNode);

            var securityNode = new OperationSecurityTreeNodeRoot(proj);

            foreach (ElbeRix.Flow.Connector.TaskAuthorization.IAuthorizationDefinition authorizationDefinition in proj.AuthorizationSchemes)
            {
                securityNode.Nodes.Add(new OperationSecurityTreeNode(authorizationDefinition));
            }

            treeView.Nodes.Add(securityNode);

            var paramsNode = new GlobalParameterTreeNodeRoot(proj);

            foreach (var parameterKVP in proj.Parameters)
            {
                // The node text is the key followed by the value's ToString in brackets. A null
                // value gives "Key ()".
                ParameterTreeNode newNode = new ParameterTreeNode(parameterKVP.Value)
                {
                    ParameterKey = parameterKVP.Key,
                    Text = parameterKVP.Key + " (" + parameterKVP.Value?.ToString() + ")"
                };

                paramsNode.Nodes.Add(newNode);
            }

            treeView.Nodes.Add(paramsNode);

            var outputsNode = new GlobalOutputTreeNodeRoot(proj);

            // A null Outputs dictionary is replaced with an empty one on the project itself, so
            // building the tree also changes proj.
            if (proj.Outputs == null)
            {
                proj.Outputs = new Dictionary<string, Configuration.OutputParameter>();
            }

            foreach (var parameterKVP in proj.Outputs)
            {
                OutputParameterTreeNode newNode = new OutputParameterTreeNode(parameterKVP.Value)
                {
                    ParameterKey = parameterKVP.Key,
                    Text = parameterKVP.Key + " (" + parameterKVP.Value?.ToString() + ")"
                };

                outputsNode.Nodes.Add(newNode);
            }

            treeView.Nodes.Add(outputsNode);

            // Only the connector root is expanded. The other roots start collapsed.
            tn.ConnectorProject = proj;
            tn.Expand();
        }

        /// <summary>
        /// Builds a category hierarchy under rootNode: root categories (those without a parent)
        /// sorted by name, each with its sub-categories placed recursively. When showMembers is
        /// true it also adds one node per member under each category the member belongs to, removes
        /// category nodes left empty, and appends uncategorized members at root level. A member in
        /// two categories gets two nodes, one from each nodeCreateFunc call.
        /// </summary>
        internal static void AddCategories(
            List<Category> categories, 
            bool showMembers, 
            List<ICanBeCategorized> members, 
            bool fullTree, 
            TreeNode rootNode, 
            Func<ICanBeCategorized, TreeNode> nodeCreateFunc)
        {
            // Deferred query. It is evaluated when the loop below enumerates it.
            var rootCategories = categories.Where(c => c.ParentCategory == null).OrderBy(category => category.Name);

            List<TreeNode> addedCategoryNodes = new List<TreeNode>();

            // Recursive. At each level it scans the whole categories list for entries whose
            // ParentCategory is this child, comparing by reference unless Category overloads ==.
            void HandleChildren(CategoryTreeNode parentNode, List<Category> children)
            {
                if (children == null)
                {
                    return;
                }

                foreach (var child in children)
                {
                    // Every category node takes the static ConnectorProject.CurrentProject, not a
                    // project passed in by the caller.
                    var node = new CategoryTreeNode(child, ConnectorProject.CurrentProject);

                    parentNode.Nodes.Add(node);
                    // Recorded so that empty categories can be removed after all members are
                    // placed.
                    addedCategoryNodes.Add(node);

                    // Sub-categories are built before this category's members are added, so
                    // sub-category nodes appear above member nodes.
                    HandleChildren(node, categories.Where(c => c.ParentCategory == child).OrderBy(ca => ca.Name).ToList());

                    if (showMembers)
                    {
                        foreach (var member in members.Where(m => m.Categories != null && m.Categories.Contains(child)))
                        {
                            var childNode = nodeCreateFunc(member);

                            node.Nodes.Add(childNode);
                        }
                    }
                }
            }

            foreach (var category in rootCategories)
            {
                CategoryTreeNode currentRootNode = new CategoryTreeNode(category, ConnectorProject.CurrentProject);
                rootNode.Nodes.Add(currentRootNode);

                addedCategoryNodes.Add(currentRootNode);

                var currChildren = categories.Where(c => c.ParentCategory == category).OrderBy(ca => ca.Name).ToList();

                HandleChildren(currentRootNode, currChildren);
                
                if (showMembers)
                {
                    foreach (var member in members.Where(m => m.Categories != null && m.Categories.Contains(category)))
                    {
                        var node = nodeCreateFunc(member);

                        currentRootNode.Nodes.Add(node);
                    }
                }
            }

            if (showMembers)
            {
                // A node is pruned only if it has no child nodes when the enumeration reaches it.
                // Parents are listed before their children, so with categories A > B and no
                // members in either, A still holds B when checked and is kept, then B is removed,
                // which leaves A as an empty node.
                foreach (var emptyCategoryNode in addedCategoryNodes.Where(node => node.Nodes.Count == 0))
                {
                    // Hides empty categories

                    emptyCategoryNode.Parent.Nodes.Remove(emptyCategoryNode);
                }

                // Members whose Categories is null or empty go directly under rootNode, after all
                // category nodes.
                foreach (var nonCategorizedMember in members.Where(m => m.Categories == null || m.Categories.Count == 0))
                {
                    // Adds uncategorized items to root node

                    var node = nodeCreateFunc(nonCategorizedMember);

                    rootNode.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Builds a grid for a header. The properties shown are Name, DisplayName,
        /// HeaderParameterType, Description and IsMandatory, plus whatever
        /// AdjustAdapterBasedOnParameterType changes. Properties are ordered by the header's
        /// DefaultSortOrder and categories by CategorySortOrder.
        /// </summary>
        internal static AmazingPropertyGrid GetPropertyGridForCustomHeader(Header header, List<Model> availableModels) 
        {
            AmazingPropertyGrid amazingPropertyGrid = new AmazingPropertyGrid()
            {
                CategoryComparer = CategorySortOrder,
                Dock = DockStyle.Fill,
            };

            var typeOfHeader = header.GetType();

            SortOrderComparer comparer = new SortOrderComparer
            {
                SortOrder = header.DefaultSortOrder
            };

            // Property names listed in DefaultSortOrder come first, in that order, and the rest
            // follow alphabetically.
            SortedReflectingPropertyGridAdapter gridAdapter = new SortedReflectingPropertyGridAdapter(header, null)
            {
                NameComparer = comparer
            };

            // Every public instance property of the runtime type is ignored first, and the five
            // always-visible properties are then removed from the ignore list.
            foreach (var propInfo in typeOfHeader.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                gridAdapter.IgnoreProperties.Add(propInfo);
            }

            gridAdapter.IgnoreProperties.Remove(typeOfHeader.GetProperty(nameof(header.Name)));
            gridAdapter.IgnoreProperties.Remove(typeOfHeader.GetProperty(nameof(header.DisplayName)));
            gridAdapter.IgnoreProperties.Remove(typeOfHeader.GetProperty(nameof(header.HeaderParameterType)));
            gridAdapter.IgnoreProperties.Remove(typeOfHeader.GetProperty(nameof(header.Description)));
            gridAdapter.IgnoreProperties.Remove(typeOfHeader.GetProperty(nameof(header.IsMandatory)));

            header.AdjustAdapterBasedOnParameterType(gridAdapter);
            
            // When the parameter type changes, IsArray becomes true only for ParameterType.Array.
            // Visibility is then re-applied, and the adapter is reloaded and reassigned so the
            // grid shows the new set of properties.
            gridAdapter.RegisterForPropertyChangeNotification(nameof(Configuration.Header.HeaderParameterType), (o1) =>
            {
                header.IsArray = header.ParameterType == ParameterType.Array;

                header.AdjustAdapterBasedOnParameterType(gridAdapter);

                gridAdapter.ReloadItems();

                amazingPropertyGrid.PropertyGridAdapter = gridAdapter;
            });

            // The Item property gets its editor from the header instead of the default one. That
            // editor's callback repeats the adjust, reload and reassign sequence.
            gridAdapter.BeforeDisplayProperty += (object o, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs args) =>
            {
                if (args.PropertyInfo.Name == nameof(Header.Item))
                {
                    args.Control = header.GetItemControl(availableModels, () =>
                    {
                        header.AdjustAdapterBasedOnParameterType(gridAdapter);

                        gridAdapter.ReloadItems();

                        amazingPropertyGrid.PropertyGridAdapter = gridAdapter;

                    }, null);
                }
            };

            // Assigned after the handlers are attached, so they are already in place when the grid
            // first displays the adapter.
            amazingPropertyGrid.PropertyGridAdapter = gridAdapter;

            return amazingPropertyGrid;
        }

        /// <summary>
        /// Comparer for grid category names. Listed names sort in the order they are added, and
        /// others come after them alphabetically. For example, "Headers" (4) comes before "Xml"
        /// (8), and "Misc" gets index 10, which puts it after "Data".
        /// </summary>
        public static SortOrderComparer CategorySortOrder {
            get
            {
                if (_sortComp != null)
                {
                    return _sortComp;
                }

                _sortComp = new SortOrderComparer();

                _sortComp.SortOrder.Add("General");
                _sortComp.SortOrder.Add("Containers");
                _sortComp.SortOrder.Add("Operations");
                _sortComp.SortOrder.Add("Standard headers");
                _sortComp.SortOrder.Add("Headers");
                _sortComp.SortOrder.Add("Data type");
                _sortComp.SortOrder.Add("Constraints");
                _sortComp.SortOrder.Add("Advanced");
                _sortComp.SortOrder.Add("Xml");
                _sortComp.SortOrder.Add("Data");

                return _sortComp;
            }
        }

        public static IOperationProgressInfo OperationProgressInfo
        {
            get;
            set;
        }

        /// <summary>
        /// The single editor instance cached for GetCSScintilla. Every caller gets the same
        /// control.
        /// </summary>
        private static Scintilla _scintilla = null;

        /// <summary>
        /// Configures the C# editor on the first call only. Every call then sets AllowDrop to false
        /// and clears the handlers stored in the control's Events list, so handlers attached by an
        /// earlier caller do not fire for the next one.
        /// </summary>
        public static Scintilla GetCSScintilla()
        {
            if (_scintilla == null)
            {
                _scintilla = new Scintilla();

                _scintilla.ConfigurationManager.Language = "cs";

                _scintilla.Margins[2].Type = MarginType.Symbol;
                _scintilla.Margins[2].Width = 20;
                _scintilla.Indentation.SmartIndentType = SmartIndent.Simple;
                _scintilla.Indentation.ShowGuides = true;
                _scintilla.Margins[0].Type = MarginType.Number;
                _scintilla.Margins[0].Width = 23;
                _scintilla.Dock = DockStyle.Fill;
                _scintilla.BorderStyle = BorderStyle.None;
                _scintilla.Font = new Font(FontFamily.GenericMonospace, 10);
                _scintilla.Styles[ScintillaNET.StylesCommon.Default].Font = new Font("Consolas", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
                _scintilla.Styles[ScintillaNET.StylesCommon.Default].Size = 10;
            }

            _scintilla.AllowDrop = false;
            DetachEvents(_scintilla);

            return _scintilla;
        }

        /// <summary>
        /// Reads Component's non-public Events property through reflection and disposes that
        /// EventHandlerList, which drops every handler stored in it. Events whose handlers are kept
        /// elsewhere are not affected.
        /// </summary>
        public static void DetachEvents(Component obj)
        {
            var eventsProp = obj.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);

            if (eventsProp != null)
            {
                var eventHandlerList = (EventHandlerList)eventsProp.GetValue(obj, null);
                eventHandlerList.Dispose();
            }
        }
        /// <summary>
        /// Makes sure categorized items are recategorized in the treeview
        /// </summary>
        public static void RefreshCategorizedNodes(TreeView treeView, TreeNode treeNode)
        {
            // Rebuilds the children of the model root (full tree) and the model-transform root,
            // then selects treeNode again so the caller's selection is kept. The other roots are
            // left as they are.
            treeView.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault()?.RefreshChildren(true);

            treeView.Nodes.OfType<ModelTransformTreeNodeRoot>().FirstOrDefault()?.RefreshChildren();

            treeView.SelectedNode = treeNode;
        }

        /// <summary>
        /// Uses the "cpp" lexer and a 43-pixel line-number margin, wider than the 23 used by the
        /// XML and C# setups. Colorize re-lexes any text already loaded.
        /// </summary>
        public static void SetupScintillaForJson(Scintilla scintilla)
        {
            scintilla.Margins[2].Type = MarginType.Symbol;
            scintilla.Margins[2].Width = 20;
            scintilla.Indentation.SmartIndentType = SmartIndent.Simple;
            scintilla.Indentation.ShowGuides = true;
            scintilla.Margins[0].Type = MarginType.Number;
            scintilla.Margins[0].Width = 43;
            scintilla.Dock = DockStyle.Fill;
            scintilla.BorderStyle = BorderStyle.None;
            scintilla.Font = new Font(FontFamily.GenericMonospace, 10);
            scintilla.Styles[ScintillaNET.StylesCommon.Default].Font = new Font("Consolas", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            scintilla.Styles[ScintillaNET.StylesCommon.Default].Size = 10;
            scintilla.ConfigurationManager.Language = "cpp";
            scintilla.Lexing.Colorize();
        }

        /// <summary>
        /// Same settings as the JSON setup, except for the 23-pixel number margin and the xml
        /// lexer.
        /// </summary>
        public static void SetupScintillaForXml(Scintilla scintilla)
        {
            scintilla.Margins[2].Type = MarginType.Symbol;
            scintilla.Margins[2].Width = 20;
            scintilla.Indentation.SmartIndentType = SmartIndent.Simple;
            scintilla.Indentation.ShowGuides = true;
            scintilla.Margins[0].Type = MarginType.Number;
            scintilla.Margins[0].Width = 23;
            scintilla.Dock = DockStyle.Fill;
            scintilla.BorderStyle = BorderStyle.None;
            scintilla.Font = new Font(FontFamily.GenericMonospace, 10);
            scintilla.Styles[ScintillaNET.StylesCommon.Default].Font = new Font("Consolas", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            scintilla.Styles[ScintillaNET.StylesCommon.Default].Size = 10;
            scintilla.ConfigurationManager.Language = "xml";
            scintilla.Lexing.Colorize();
        }

        /// <summary>
        /// Sets the colors and attaches a 32-bit 16×16 ImageList filled by LoadImages. It then adds
        /// handlers that load model members on first expansion and swap folder icons.
        /// </summary>
        public static void SetupTreeView(TreeView treeView)
        {
            treeView.ForeColor = Color.Black;
            treeView.BackColor = Color.White;

            ImageList images = new ImageList();
            images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            images.ImageSize = new Size(16, 16);
            images.TransparentColor = Color.Transparent;
            LoadImages(images);
            treeView.ImageList = images;

            // A model parameter node loads its members only when it is first expanded.
            // ShowModelMembers is set before UpdateChildNodes so that the rebuild includes them.
            treeView.BeforeExpand += (sender, e) =>
            {
                ModelParameterTreeNode modelNode = e.Node as ModelParameterTreeNode;
                if (modelNode != null && modelNode.IsUnexpandedModel)
                {
                    modelNode.ShowModelMembers = true;

                    modelNode.UpdateChildNodes();
                }
            };
            // A closed folder (0) becomes an open folder (19), and a closed filter folder (20)
            // becomes an open one (21). SelectedImageIndex is changed as well so the icon does not
            // revert while the node is selected. All other icons stay as they are.
            treeView.AfterExpand += new TreeViewEventHandler((sender, e) =>
            {
                if (e.Node.ImageIndex == 0)
                {
                    e.Node.ImageIndex = 19;
                    e.Node.SelectedImageIndex = 19;
                }

                if (e.Node.ImageIndex == 20)
                {
                    e.Node.ImageIndex = 21;
                    e.Node.SelectedImageIndex = 21;
                }
            });
            // The reverse of the expand swap: 19 becomes 0 and 21 becomes 20.
            treeView.AfterCollapse += new TreeViewEventHandler(((sender, e) =>
            {
                if (e.Node.ImageIndex == 19)
                {
                    e.Node.ImageIndex = 0;
                    e.Node.SelectedImageIndex = 0;
                }

                if (e.Node.ImageIndex == 21)
                {
                    e.Node.ImageIndex = 20;
                    e.Node.SelectedImageIndex = 20;
                }
            }));
        }
    }
}
