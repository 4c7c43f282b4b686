namespace LibExplorer
{
  partial class FormMain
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.listView_Man = new System.Windows.Forms.ListView();
      this.label_TreeView = new System.Windows.Forms.Label();
      this.label_ListView = new System.Windows.Forms.Label();
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.mgTreeView = new LibExplorer.MgTreeView();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // listView_Man
      // 
      this.listView_Man.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.listView_Man.Location = new System.Drawing.Point(1, 26);
      this.listView_Man.Name = "listView_Man";
      this.listView_Man.Size = new System.Drawing.Size(434, 315);
      this.listView_Man.TabIndex = 1;
      this.listView_Man.UseCompatibleStateImageBehavior = false;
      this.listView_Man.DoubleClick += new System.EventHandler(this.listView_Man_DoubleClick);
      this.listView_Man.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_Man_DragEnter);
      this.listView_Man.DragLeave += new System.EventHandler(this.listView_Man_DragLeave);
      this.listView_Man.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_Man_ItemDrag);
      // 
      // label_TreeView
      // 
      this.label_TreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label_TreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.label_TreeView.Location = new System.Drawing.Point(1, 1);
      this.label_TreeView.Name = "label_TreeView";
      this.label_TreeView.Size = new System.Drawing.Size(198, 23);
      this.label_TreeView.TabIndex = 0;
      this.label_TreeView.Text = " ツリービュー：";
      this.label_TreeView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label_ListView
      // 
      this.label_ListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label_ListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.label_ListView.Location = new System.Drawing.Point(1, 1);
      this.label_ListView.Name = "label_ListView";
      this.label_ListView.Size = new System.Drawing.Size(434, 23);
      this.label_ListView.TabIndex = 0;
      this.label_ListView.Text = " リストビュー：";
      this.label_ListView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // splitContainer
      // 
      this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer.Location = new System.Drawing.Point(1, 51);
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.mgTreeView);
      this.splitContainer.Panel1.Controls.Add(this.label_TreeView);
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.listView_Man);
      this.splitContainer.Panel2.Controls.Add(this.label_ListView);
      this.splitContainer.Size = new System.Drawing.Size(641, 342);
      this.splitContainer.SplitterDistance = 200;
      this.splitContainer.TabIndex = 0;
      // 
      // mgTreeView
      // 
      this.mgTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.mgTreeView.Location = new System.Drawing.Point(1, 26);
      this.mgTreeView.Name = "mgTreeView";
      this.mgTreeView.Size = new System.Drawing.Size(198, 315);
      this.mgTreeView.TabIndex = 1;
      this.mgTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mgTreeView_AfterSelect);
      // 
      // FormMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(642, 416);
      this.Controls.Add(this.splitContainer);
      this.Name = "FormMain";
      this.Text = "FormMain";
      this.Load += new System.EventHandler(this.FormMain_Load);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private MgTreeView mgTreeView;
    private System.Windows.Forms.ListView listView_Man;
    private System.Windows.Forms.Label label_TreeView;
    private System.Windows.Forms.Label label_ListView;
    private System.Windows.Forms.SplitContainer splitContainer;
  }
}
