/*
 * Lets the user pick a folder in a tree that is filled lazily from an IDestination host. The
 * caller sets Folder to a slash-separated path before showing the dialog, and on the first timer
 * tick after loading the root is added and that path is walked and focused as far as it exists.
 * Expanding a node reloads its children from the host, and Folder and FolderId report the focused
 * node.
 */
using System;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using PelviRel.DocuShare;
using GALRANIA.Common;

namespace PelviRel.Dialog
{
    #region BrowseFolderDialog
    public class BrowseFolderDialog : DevExpress.XtraEditors.XtraForm
    {
        private readonly IDestination m_Host;
        private string m_Folder;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colFolder;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraTreeList.TreeList lstFolders;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.Timer timerLoad;

        /// <summary>
        /// The setter only records the path to preselect; the getter ignores it and returns the
        /// focused node's path, or an empty string when nothing is focused.
        /// </summary>
        internal string Folder
        {
            get
            {
                return lstFolders.FocusedNode != null ? ((DocuShare.Folder)lstFolders.FocusedNode.Tag).Path : String.Empty;
            }
            set
            {
                m_Folder = value;
            }
        }
        internal string FolderId
        {
            get
            {
                return lstFolders.FocusedNode != null ? ((DocuShare.Folder)lstFolders.FocusedNode.Tag).Handle : String.Empty;
            }
            
        }
    
        internal BrowseFolderDialog(IDestination host)
        {
            m_Host = host;

            InitializeComponent();
        }

        private void BrowseFolderDialog_Load(object sender, EventArgs e)
        {
            // The tree is filled from the timer tick after Load has returned, not here.
            timerLoad.Enabled = true;
        }
        private void timerLoad_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first makes the fill run only once.
            timerLoad.Enabled = false;
            using(new WaitCursor(this))
            {
                this.MinimumSize = new System.Drawing.Size(this.Size.Width, this.Size.Height);

                lstFolders.Nodes.Clear();
                DocuShare.Folder rootValue = m_Host.GetRoot();
                TreeListNode rootNode = lstFolders.AppendNode(new object[] { rootValue.Name }, (int)lstFolders.RootValue, rootValue);
                if (0 < m_Host.GetFolders(((DocuShare.Folder)rootNode.Tag)).Count)
                {
                    rootNode.HasChildren = true;
                    // Expanding the root raises BeforeExpand, which loads its child folders so the
                    // walk below can find them.
                    rootNode.Expanded = true;
                }

                TreeListNode node = rootNode;
                // For example, /A/B gives A and B; each found segment is focused and expanded,
                // loading the next level, and the walk stops at the first name with no match.
                string[] folderNames = m_Folder.Trim('/').Split('/');
                foreach (string folderName in folderNames)
                {
                    bool found = false;
                    foreach (TreeListNode child in node.Nodes)
                    {
                        if (((DocuShare.Folder)child.Tag).Name == folderName)
                        {
                            node = child;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        break;
                    }
                    lstFolders.FocusedNode = node;
                    lstFolders.Update();
                    node.Expanded = true;
                }
            }
        }
        private void lstFolders_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            using(new WaitCursor(this))
            {
                // Children are cleared and fetched again on every expand, and each is marked as
                // having children so it shows an expander before its own folders are known.
                e.Node.Nodes.Clear();
                foreach (DocuShare.Folder folder in m_Host.GetFolders((DocuShare.Folder)e.Node.Tag))
                {
                    TreeListNode node = lstFolders.AppendNode(new object[] { folder.Name }, e.Node, folder);
                    node.HasChildren = true;
                }
            }
        }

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
            this.components = new System.ComponentModel.Container();
            this.colFolder = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.lstFolders = new DevExpress.XtraTreeList.TreeList();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.timerLoad = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.lstFolders)).BeginInit();
            this.SuspendLayout();
            // 
            // colFolder
            // 
            this.colFolder.Caption = "Collection";
            this.colFolder.FieldName = "Folder";
            this.colFolder.Name = "colFolder";
            this.colFolder.OptionsColumn.AllowEdit = false;
            this.colFolder.OptionsColumn.AllowFocus = false;
            this.colFolder.OptionsColumn.AllowMove = false;
            this.colFolder.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colFolder.OptionsColumn.ReadOnly = true;
            this.colFolder.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.colFolder.Visible = true;
            this.colFolder.VisibleIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(148, 385);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // lstFolders
            // 
            this.lstFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFolders.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colFolder});
            this.lstFolders.Location = new System.Drawing.Point(12, 12);
            this.lstFolders.Name = "lstFolders";
            this.lstFolders.OptionsView.ShowIndicator = false;
            this.lstFolders.Size = new System.Drawing.Size(292, 361);
            this.lstFolders.TabIndex = 0;
            this.lstFolders.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.lstFolders_BeforeExpand);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(229, 385);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // timerLoad
            // 
            this.timerLoad.Tick += new System.EventHandler(this.timerLoad_Tick);
            // 
            // BrowseFolderDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(316, 420);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lstFolders);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BrowseFolderDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select the Destination Collection";
            this.Load += new System.EventHandler(this.BrowseFolderDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.lstFolders)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
    #endregion
}
