namespace Elberix.Connector.UI.ApiConnector.Controls
{
	partial class OperationSelectionUserControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationSelectionUserControl));
			this.treeViewOperations = new System.Windows.Forms.TreeView();
			this.imageListTreeIcons = new System.Windows.Forms.ImageList(this.components);
			this.panelMethodCacheStatus = new System.Windows.Forms.Panel();
			this.labelCacheStatus = new System.Windows.Forms.Label();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.panelFilterNodes = new System.Windows.Forms.Panel();
			this.textBoxFilter = new System.Windows.Forms.TextBox();
			this.labelFilter = new System.Windows.Forms.Label();
			this.panelFilterNodesOnlyLoaded = new System.Windows.Forms.Panel();
			this.textBoxFilterOnLoaded = new System.Windows.Forms.TextBox();
			this.labelFilterOnlyLoaded = new System.Windows.Forms.Label();
			this.fullPathPanel = new System.Windows.Forms.Panel();
			this.textBoxSelectedPath = new System.Windows.Forms.TextBox();
			this.labelSelectedPathDescription = new System.Windows.Forms.Label();
			this.panelTreeView = new System.Windows.Forms.Panel();
			this.treeViewFiltered = new System.Windows.Forms.TreeView();
			this.panelMethodCacheStatus.SuspendLayout();
			this.panelFilterNodes.SuspendLayout();
			this.panelFilterNodesOnlyLoaded.SuspendLayout();
			this.fullPathPanel.SuspendLayout();
			this.panelTreeView.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewOperations
			// 
			this.treeViewOperations.BackColor = System.Drawing.Color.White;
			this.treeViewOperations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewOperations.FullRowSelect = true;
			this.treeViewOperations.HideSelection = false;
			this.treeViewOperations.ImageIndex = 0;
			this.treeViewOperations.ImageList = this.imageListTreeIcons;
			this.treeViewOperations.Location = new System.Drawing.Point(0, 0);
			this.treeViewOperations.Name = "treeViewOperations";
			this.treeViewOperations.SelectedImageIndex = 0;
			this.treeViewOperations.ShowNodeToolTips = true;
			this.treeViewOperations.Size = new System.Drawing.Size(1093, 701);
			this.treeViewOperations.TabIndex = 0;
			this.treeViewOperations.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOperations_AfterCollapse);
			this.treeViewOperations.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOperations_AfterExpand);
			this.treeViewOperations.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOperations_AfterSelect);
			this.treeViewOperations.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewOperations_NodeMouseDoubleClick);
			// 
			// imageListTreeIcons
			// 
			this.imageListTreeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeIcons.ImageStream")));
			this.imageListTreeIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListTreeIcons.Images.SetKeyName(0, "Folder_16x.png");
			this.imageListTreeIcons.Images.SetKeyName(1, "FolderOpen_16x.png");
			this.imageListTreeIcons.Images.SetKeyName(2, "Method_16x.png");
			this.imageListTreeIcons.Images.SetKeyName(3, "LevelAll_16x.png");
			// 
			// panelMethodCacheStatus
			// 
			this.panelMethodCacheStatus.Controls.Add(this.labelCacheStatus);
			this.panelMethodCacheStatus.Controls.Add(this.buttonRefresh);
			this.panelMethodCacheStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMethodCacheStatus.Location = new System.Drawing.Point(9, 9);
			this.panelMethodCacheStatus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panelMethodCacheStatus.Name = "panelMethodCacheStatus";
			this.panelMethodCacheStatus.Padding = new System.Windows.Forms.Padding(0, 0, 0, 9);
			this.panelMethodCacheStatus.Size = new System.Drawing.Size(1093, 32);
			this.panelMethodCacheStatus.TabIndex = 1;
			this.panelMethodCacheStatus.Visible = false;
			// 
			// labelCacheStatus
			// 
			this.labelCacheStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelCacheStatus.Location = new System.Drawing.Point(0, 0);
			this.labelCacheStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelCacheStatus.Name = "labelCacheStatus";
			this.labelCacheStatus.Size = new System.Drawing.Size(1032, 23);
			this.labelCacheStatus.TabIndex = 2;
			this.labelCacheStatus.Text = "Using cached information. Use Refresh button to reload.";
			this.labelCacheStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonRefresh
			// 
			this.buttonRefresh.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonRefresh.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.buttonRefresh.Location = new System.Drawing.Point(1032, 0);
			this.buttonRefresh.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.Size = new System.Drawing.Size(61, 23);
			this.buttonRefresh.TabIndex = 0;
			this.buttonRefresh.TabStop = false;
			this.buttonRefresh.Text = "Refresh";
			this.buttonRefresh.UseVisualStyleBackColor = true;
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			// 
			// panelFilterNodes
			// 
			this.panelFilterNodes.Controls.Add(this.textBoxFilter);
			this.panelFilterNodes.Controls.Add(this.labelFilter);
			this.panelFilterNodes.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFilterNodes.Location = new System.Drawing.Point(9, 41);
			this.panelFilterNodes.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panelFilterNodes.Name = "panelFilterNodes";
			this.panelFilterNodes.Size = new System.Drawing.Size(1093, 23);
			this.panelFilterNodes.TabIndex = 2;
			this.panelFilterNodes.Visible = false;
			// 
			// textBoxFilter
			// 
			this.textBoxFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxFilter.Location = new System.Drawing.Point(51, 0);
			this.textBoxFilter.Margin = new System.Windows.Forms.Padding(2);
			this.textBoxFilter.Name = "textBoxFilter";
			this.textBoxFilter.Size = new System.Drawing.Size(1042, 37);
			this.textBoxFilter.TabIndex = 0;
			// 
			// labelFilter
			// 
			this.labelFilter.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelFilter.Location = new System.Drawing.Point(0, 0);
			this.labelFilter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelFilter.Name = "labelFilter";
			this.labelFilter.Size = new System.Drawing.Size(51, 23);
			this.labelFilter.TabIndex = 2;
			this.labelFilter.Text = "Filter:";
			this.labelFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelFilterNodesOnlyLoaded
			// 
			this.panelFilterNodesOnlyLoaded.Controls.Add(this.textBoxFilterOnLoaded);
			this.panelFilterNodesOnlyLoaded.Controls.Add(this.labelFilterOnlyLoaded);
			this.panelFilterNodesOnlyLoaded.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFilterNodesOnlyLoaded.Location = new System.Drawing.Point(9, 64);
			this.panelFilterNodesOnlyLoaded.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panelFilterNodesOnlyLoaded.Name = "panelFilterNodesOnlyLoaded";
			this.panelFilterNodesOnlyLoaded.Size = new System.Drawing.Size(1093, 23);
			this.panelFilterNodesOnlyLoaded.TabIndex = 4;
			this.panelFilterNodesOnlyLoaded.Visible = false;
			// 
			// textBoxFilterOnLoaded
			// 
			this.textBoxFilterOnLoaded.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxFilterOnLoaded.Location = new System.Drawing.Point(174, 0);
			this.textBoxFilterOnLoaded.Margin = new System.Windows.Forms.Padding(2);
			this.textBoxFilterOnLoaded.Name = "textBoxFilterOnLoaded";
			this.textBoxFilterOnLoaded.Size = new System.Drawing.Size(919, 37);
			this.textBoxFilterOnLoaded.TabIndex = 0;
			this.textBoxFilterOnLoaded.TextChanged += new System.EventHandler(this.textBoxFilterOnLoaded_TextChanged);
			// 
			// labelFilterOnlyLoaded
			// 
			this.labelFilterOnlyLoaded.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelFilterOnlyLoaded.Location = new System.Drawing.Point(0, 0);
			this.labelFilterOnlyLoaded.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelFilterOnlyLoaded.Name = "labelFilterOnlyLoaded";
			this.labelFilterOnlyLoaded.Size = new System.Drawing.Size(174, 23);
			this.labelFilterOnlyLoaded.TabIndex = 2;
			this.labelFilterOnlyLoaded.Text = "Filter (only loaded operations):";
			this.labelFilterOnlyLoaded.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fullPathPanel
			// 
			this.fullPathPanel.Controls.Add(this.textBoxSelectedPath);
			this.fullPathPanel.Controls.Add(this.labelSelectedPathDescription);
			this.fullPathPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.fullPathPanel.Location = new System.Drawing.Point(9, 788);
			this.fullPathPanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.fullPathPanel.Name = "fullPathPanel";
			this.fullPathPanel.Size = new System.Drawing.Size(1093, 24);
			this.fullPathPanel.TabIndex = 5;
			this.fullPathPanel.Visible = false;
			// 
			// textBoxSelectedPath
			// 
			this.textBoxSelectedPath.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSelectedPath.Enabled = false;
			this.textBoxSelectedPath.Location = new System.Drawing.Point(51, 0);
			this.textBoxSelectedPath.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.textBoxSelectedPath.Name = "textBoxSelectedPath";
			this.textBoxSelectedPath.Size = new System.Drawing.Size(1042, 37);
			this.textBoxSelectedPath.TabIndex = 0;
			this.textBoxSelectedPath.TabStop = false;
			// 
			// labelSelectedPathDescription
			// 
			this.labelSelectedPathDescription.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelSelectedPathDescription.Location = new System.Drawing.Point(0, 0);
			this.labelSelectedPathDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelSelectedPathDescription.Name = "labelSelectedPathDescription";
			this.labelSelectedPathDescription.Size = new System.Drawing.Size(51, 24);
			this.labelSelectedPathDescription.TabIndex = 1;
			this.labelSelectedPathDescription.Text = "Operation:";
			this.labelSelectedPathDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelTreeView
			// 
			this.panelTreeView.Controls.Add(this.treeViewFiltered);
			this.panelTreeView.Controls.Add(this.treeViewOperations);
			this.panelTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTreeView.Location = new System.Drawing.Point(9, 87);
			this.panelTreeView.Name = "panelTreeView";
			this.panelTreeView.Size = new System.Drawing.Size(1093, 701);
			this.panelTreeView.TabIndex = 6;
			// 
			// treeViewFiltered
			// 
			this.treeViewFiltered.BackColor = System.Drawing.Color.White;
			this.treeViewFiltered.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewFiltered.FullRowSelect = true;
			this.treeViewFiltered.HideSelection = false;
			this.treeViewFiltered.ImageIndex = 0;
			this.treeViewFiltered.ImageList = this.imageListTreeIcons;
			this.treeViewFiltered.Location = new System.Drawing.Point(0, 0);
			this.treeViewFiltered.Name = "treeViewFiltered";
			this.treeViewFiltered.SelectedImageIndex = 0;
			this.treeViewFiltered.ShowNodeToolTips = true;
			this.treeViewFiltered.Size = new System.Drawing.Size(1093, 701);
			this.treeViewFiltered.TabIndex = 1;
			this.treeViewFiltered.Visible = false;
			this.treeViewFiltered.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOperations_AfterCollapse);
			this.treeViewFiltered.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOperations_AfterExpand);
			this.treeViewFiltered.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOperations_AfterSelect);
			this.treeViewFiltered.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewOperations_NodeMouseDoubleClick);
			// 
			// OperationSelectionUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 30F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelTreeView);
			this.Controls.Add(this.fullPathPanel);
			this.Controls.Add(this.panelFilterNodesOnlyLoaded);
			this.Controls.Add(this.panelFilterNodes);
			this.Controls.Add(this.panelMethodCacheStatus);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.Name = "OperationSelectionUserControl";
			this.Padding = new System.Windows.Forms.Padding(9);
			this.Size = new System.Drawing.Size(1111, 821);
			this.panelMethodCacheStatus.ResumeLayout(false);
			this.panelFilterNodes.ResumeLayout(false);
			this.panelFilterNodes.PerformLayout();
			this.panelFilterNodesOnlyLoaded.ResumeLayout(false);
			this.panelFilterNodesOnlyLoaded.PerformLayout();
			this.fullPathPanel.ResumeLayout(false);
			this.fullPathPanel.PerformLayout();
			this.panelTreeView.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TreeView treeViewOperations;
		private System.Windows.Forms.Panel panelMethodCacheStatus;
		private System.Windows.Forms.Label labelCacheStatus;
		private System.Windows.Forms.Button buttonRefresh;
		private System.Windows.Forms.Panel panelFilterNodes;
		private System.Windows.Forms.TextBox textBoxFilter;
		private System.Windows.Forms.Label labelFilter;
		private System.Windows.Forms.Panel panelFilterNodesOnlyLoaded;
		private System.Windows.Forms.TextBox textBoxFilterOnLoaded;
		private System.Windows.Forms.Label labelFilterOnlyLoaded;
		private System.Windows.Forms.Panel fullPathPanel;
		private System.Windows.Forms.TextBox textBoxSelectedPath;
		private System.Windows.Forms.Label labelSelectedPathDescription;
		private System.Windows.Forms.ImageList imageListTreeIcons;
		private System.Windows.Forms.Panel panelTreeView;
		private System.Windows.Forms.TreeView treeViewFiltered;
	}
}
