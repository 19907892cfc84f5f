namespace PelviRel.Dialog {
    partial class SetupDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupDialog));
            this.grpServer = new DevExpress.XtraEditors.GroupControl();
            this.txtDomain = new DevExpress.XtraEditors.TextEdit();
            this.lblDomain = new DevExpress.XtraEditors.LabelControl();
            this.chkLog = new DevExpress.XtraEditors.CheckEdit();
            this.btnConnect = new DevExpress.XtraEditors.SimpleButton();
            this.txtPassword = new DevExpress.XtraEditors.TextEdit();
            this.lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.txtUserName = new DevExpress.XtraEditors.TextEdit();
            this.lblUserName = new DevExpress.XtraEditors.LabelControl();
            this.txtUrl = new DevExpress.XtraEditors.TextEdit();
            this.lblUrl = new DevExpress.XtraEditors.LabelControl();
            this.btnFileType = new DevExpress.XtraEditors.SimpleButton();
            this.grpDocuments = new DevExpress.XtraEditors.GroupControl();
            this.btnDateFormat = new DevExpress.XtraEditors.SimpleButton();
            this.txtDateFormat = new DevExpress.XtraEditors.TextEdit();
            this.lblDateFormat = new DevExpress.XtraEditors.LabelControl();
            this.btnDocumentName = new DevExpress.XtraEditors.SimpleButton();
            this.btnRepository = new DevExpress.XtraEditors.SimpleButton();
            this.txtDocumentName = new DevExpress.XtraEditors.TextEdit();
            this.txtRepository = new DevExpress.XtraEditors.TextEdit();
            this.lblContentType = new DevExpress.XtraEditors.LabelControl();
            this.txtSampleDocumentName = new DevExpress.XtraEditors.LabelControl();
            this.lstMapping = new DevExpress.XtraTreeList.TreeList();
            this.colDocuShare = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colExpress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.lstExpressIndexField = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.lblIndexFields = new DevExpress.XtraEditors.LabelControl();
            this.lstContentType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblFileType = new DevExpress.XtraEditors.LabelControl();
            this.lblDocumentName = new DevExpress.XtraEditors.LabelControl();
            this.lblRepository = new DevExpress.XtraEditors.LabelControl();
            this.lstFileType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnActivate = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.timerLoadConnect = new System.Windows.Forms.Timer(this.components);
            this.popupMenuDocumentName = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barManagerForPopupMenu = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.toolTipControllerForPopupMenu = new DevExpress.Utils.ToolTipController(this.components);
            this.popupMenuDateFormat = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grpServer)).BeginInit();
            this.grpServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDomain.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUserName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUrl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpDocuments)).BeginInit();
            this.grpDocuments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDateFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDocumentName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRepository.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstExpressIndexField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstContentType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFileType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDocumentName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerForPopupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDateFormat)).BeginInit();
            this.SuspendLayout();
            // 
            // grpServer
            // 
            this.grpServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpServer.Controls.Add(this.txtDomain);
            this.grpServer.Controls.Add(this.lblDomain);
            this.grpServer.Controls.Add(this.chkLog);
            this.grpServer.Controls.Add(this.btnConnect);
            this.grpServer.Controls.Add(this.txtPassword);
            this.grpServer.Controls.Add(this.lblPassword);
            this.grpServer.Controls.Add(this.txtUserName);
            this.grpServer.Controls.Add(this.lblUserName);
            this.grpServer.Controls.Add(this.txtUrl);
            this.grpServer.Controls.Add(this.lblUrl);
            this.grpServer.Location = new System.Drawing.Point(12, 12);
            this.grpServer.Name = "grpServer";
            this.grpServer.Size = new System.Drawing.Size(590, 116);
            this.grpServer.TabIndex = 0;
            this.grpServer.Text = "Server";
            // 
            // txtDomain
            // 
            this.txtDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDomain.Location = new System.Drawing.Point(99, 92);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(246, 20);
            this.txtDomain.TabIndex = 7;
            this.txtDomain.EditValueChanged += new System.EventHandler(this.txtDomain_EditValueChanged);
            // 
            // lblDomain
            // 
            this.lblDomain.Location = new System.Drawing.Point(9, 95);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(39, 13);
            this.lblDomain.TabIndex = 6;
            this.lblDomain.Text = "&Domain:";
            // 
            // chkLog
            // 
            this.chkLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkLog.Location = new System.Drawing.Point(360, 93);
            this.chkLog.Name = "chkLog";
            this.chkLog.Properties.Caption = "&Log communication";
            this.chkLog.Size = new System.Drawing.Size(147, 19);
            this.chkLog.TabIndex = 8;
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.Location = new System.Drawing.Point(512, 91);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(75, 23);
            this.btnConnect.TabIndex = 9;
            this.btnConnect.Text = "&Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Location = new System.Drawing.Point(99, 69);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Properties.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(246, 20);
            this.txtPassword.TabIndex = 5;
            this.txtPassword.EditValueChanged += new System.EventHandler(this.txtPassword_EditValueChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(9, 72);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(50, 13);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "&Password:";
            // 
            // txtUserName
            // 
            this.txtUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUserName.Location = new System.Drawing.Point(99, 46);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(246, 20);
            this.txtUserName.TabIndex = 3;
            this.txtUserName.EditValueChanged += new System.EventHandler(this.txtUserName_EditValueChanged);
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(9, 49);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(55, 13);
            this.lblUserName.TabIndex = 2;
            this.lblUserName.Text = "User &name:";
            // 
            // txtUrl
            // 
            this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUrl.Location = new System.Drawing.Point(99, 23);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(487, 20);
            this.txtUrl.TabIndex = 1;
            this.txtUrl.EditValueChanged += new System.EventHandler(this.txtUrl_EditValueChanged);
            // 
            // lblUrl
            // 
            this.lblUrl.Location = new System.Drawing.Point(9, 26);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(23, 13);
            this.lblUrl.TabIndex = 0;
            this.lblUrl.Text = "&URL:";
            // 
            // btnFileType
            // 
            this.btnFileType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileType.Location = new System.Drawing.Point(512, 22);
            this.btnFileType.Name = "btnFileType";
            this.btnFileType.Size = new System.Drawing.Size(75, 23);
            this.btnFileType.TabIndex = 2;
            this.btnFileType.Text = "Set&up...";
            this.btnFileType.Click += new System.EventHandler(this.btnFileType_Click);
            // 
            // grpDocuments
            // 
            this.grpDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpDocuments.Controls.Add(this.btnDateFormat);
            this.grpDocuments.Controls.Add(this.txtDateFormat);
            this.grpDocuments.Controls.Add(this.lblDateFormat);
            this.grpDocuments.Controls.Add(this.btnDocumentName);
            this.grpDocuments.Controls.Add(this.btnRepository);
            this.grpDocuments.Controls.Add(this.txtDocumentName);
            this.grpDocuments.Controls.Add(this.txtRepository);
            this.grpDocuments.Controls.Add(this.lblContentType);
            this.grpDocuments.Controls.Add(this.txtSampleDocumentName);
            this.grpDocuments.Controls.Add(this.lstMapping);
            this.grpDocuments.Controls.Add(this.btnFileType);
            this.grpDocuments.Controls.Add(this.lblIndexFields);
            this.grpDocuments.Controls.Add(this.lstContentType);
            this.grpDocuments.Controls.Add(this.lblFileType);
            this.grpDocuments.Controls.Add(this.lblDocumentName);
            this.grpDocuments.Controls.Add(this.lblRepository);
            this.grpDocuments.Controls.Add(this.lstFileType);
            this.grpDocuments.Enabled = false;
            this.grpDocuments.Location = new System.Drawing.Point(12, 138);
            this.grpDocuments.Name = "grpDocuments";
            this.grpDocuments.Size = new System.Drawing.Size(590, 358);
            this.grpDocuments.TabIndex = 1;
            this.grpDocuments.Text = "Documents";
            // 
            // btnDateFormat
            // 
            this.btnDateFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDateFormat.Location = new System.Drawing.Point(513, 332);
            this.btnDateFormat.Name = "btnDateFormat";
            this.btnDateFormat.Size = new System.Drawing.Size(75, 23);
            this.btnDateFormat.TabIndex = 18;
            this.btnDateFormat.Text = "S&etup...";
            this.btnDateFormat.Click += new System.EventHandler(this.btnDateFormat_Click);
            // 
            // txtDateFormat
            // 
            this.txtDateFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDateFormat.Location = new System.Drawing.Point(99, 334);
            this.txtDateFormat.Name = "txtDateFormat";
            this.txtDateFormat.Size = new System.Drawing.Size(408, 20);
            this.txtDateFormat.TabIndex = 17;
            // 
            // lblDateFormat
            // 
            this.lblDateFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDateFormat.Location = new System.Drawing.Point(9, 337);
            this.lblDateFormat.Name = "lblDateFormat";
            this.lblDateFormat.Size = new System.Drawing.Size(62, 13);
            this.lblDateFormat.TabIndex = 16;
            this.lblDateFormat.Text = "D&ate format:";
            // 
            // btnDocumentName
            // 
            this.btnDocumentName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDocumentName.Location = new System.Drawing.Point(513, 68);
            this.btnDocumentName.Name = "btnDocumentName";
            this.btnDocumentName.Size = new System.Drawing.Size(75, 23);
            this.btnDocumentName.TabIndex = 8;
            this.btnDocumentName.Text = "&Setup...";
            this.btnDocumentName.Click += new System.EventHandler(this.btnDocumentName_Click);
            // 
            // btnRepository
            // 
            this.btnRepository.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRepository.Location = new System.Drawing.Point(513, 45);
            this.btnRepository.Name = "btnRepository";
            this.btnRepository.Size = new System.Drawing.Size(75, 23);
            this.btnRepository.TabIndex = 5;
            this.btnRepository.Text = "&Browse...";
            this.btnRepository.Click += new System.EventHandler(this.btnRepository_Click);
            // 
            // txtDocumentName
            // 
            this.txtDocumentName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDocumentName.Location = new System.Drawing.Point(99, 69);
            this.txtDocumentName.Name = "txtDocumentName";
            this.txtDocumentName.Size = new System.Drawing.Size(408, 20);
            this.txtDocumentName.TabIndex = 7;
            this.txtDocumentName.EditValueChanged += new System.EventHandler(this.txtDocumentName_EditValueChanged);
            // 
            // txtRepository
            // 
            this.txtRepository.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRepository.Location = new System.Drawing.Point(99, 46);
            this.txtRepository.Name = "txtRepository";
            this.txtRepository.Properties.ReadOnly = true;
            this.txtRepository.Size = new System.Drawing.Size(407, 20);
            this.txtRepository.TabIndex = 4;
            // 
            // lblContentType
            // 
            this.lblContentType.Location = new System.Drawing.Point(9, 115);
            this.lblContentType.Name = "lblContentType";
            this.lblContentType.Size = new System.Drawing.Size(61, 13);
            this.lblContentType.TabIndex = 12;
            this.lblContentType.Text = "O&bject type:";
            // 
            // txtSampleDocumentName
            // 
            this.txtSampleDocumentName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSampleDocumentName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.txtSampleDocumentName.Location = new System.Drawing.Point(102, 92);
            this.txtSampleDocumentName.Name = "txtSampleDocumentName";
            this.txtSampleDocumentName.Size = new System.Drawing.Size(484, 13);
            this.txtSampleDocumentName.TabIndex = 9;
            // 
            // lstMapping
            // 
            this.lstMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstMapping.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colDocuShare,
            this.colExpress});
            this.lstMapping.Location = new System.Drawing.Point(99, 134);
            this.lstMapping.Name = "lstMapping";
            this.lstMapping.BeginUnboundLoad();
            this.lstMapping.AppendNode(new object[] {
            null,
            null}, -1);
            this.lstMapping.AppendNode(new object[] {
            null,
            null}, 0);
            this.lstMapping.EndUnboundLoad();
            // 
            // OptionsBehavior
            // 
            this.lstMapping.OptionsBehavior.AllowIncrementalSearch = true;
            // 
            // OptionsMenu
            // 
            this.lstMapping.OptionsMenu.EnableColumnMenu = false;
            // 
            // OptionsView
            // 
            this.lstMapping.OptionsView.ShowFocusedFrame = false;
            this.lstMapping.OptionsView.ShowIndicator = false;
            this.lstMapping.OptionsView.ShowRoot = false;
            // 
            // RepositoryItems
            // 
            this.lstMapping.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.lstExpressIndexField});
            this.lstMapping.Size = new System.Drawing.Size(487, 197);
            this.lstMapping.TabIndex = 15;
            // 
            // colDocuShare
            // 
            this.colDocuShare.Caption = "DocuShare Properties";
            this.colDocuShare.FieldName = "colDocuShare";
            this.colDocuShare.MinWidth = 38;
            this.colDocuShare.Name = "colDocuShare";
            this.colDocuShare.OptionsColumn.AllowEdit = false;
            this.colDocuShare.OptionsColumn.AllowMove = false;
            this.colDocuShare.OptionsColumn.ReadOnly = true;
            this.colDocuShare.Visible = true;
            this.colDocuShare.VisibleIndex = 0;
            this.colDocuShare.Width = 212;
            // 
            // colExpress
            // 
            this.colExpress.Caption = "Kofax Express Index Fields";
            this.colExpress.ColumnEdit = this.lstExpressIndexField;
            this.colExpress.FieldName = "Kofax Express";
            this.colExpress.Name = "colExpress";
            this.colExpress.Visible = true;
            this.colExpress.VisibleIndex = 1;
            this.colExpress.Width = 208;
            // 
            // lstExpressIndexField
            // 
            this.lstExpressIndexField.AutoHeight = false;
            this.lstExpressIndexField.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lstExpressIndexField.DropDownRows = 10;
            this.lstExpressIndexField.Name = "lstExpressIndexField";
            this.lstExpressIndexField.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // lblIndexFields
            // 
            this.lblIndexFields.Location = new System.Drawing.Point(9, 138);
            this.lblIndexFields.Name = "lblIndexFields";
            this.lblIndexFields.Size = new System.Drawing.Size(44, 13);
            this.lblIndexFields.TabIndex = 14;
            this.lblIndexFields.Text = "&Mapping:";
            // 
            // lstContentType
            // 
            this.lstContentType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstContentType.Location = new System.Drawing.Point(99, 112);
            this.lstContentType.Name = "lstContentType";
            this.lstContentType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lstContentType.Properties.DropDownRows = 15;
            this.lstContentType.Properties.Sorted = true;
            this.lstContentType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.lstContentType.Size = new System.Drawing.Size(487, 20);
            this.lstContentType.TabIndex = 13;
            this.lstContentType.SelectedIndexChanged += new System.EventHandler(this.lstContentType_SelectedIndexChanged);
            // 
            // lblFileType
            // 
            this.lblFileType.Location = new System.Drawing.Point(9, 26);
            this.lblFileType.Name = "lblFileType";
            this.lblFileType.Size = new System.Drawing.Size(45, 13);
            this.lblFileType.TabIndex = 0;
            this.lblFileType.Text = "&File type:";
            // 
            // lblDocumentName
            // 
            this.lblDocumentName.Location = new System.Drawing.Point(9, 72);
            this.lblDocumentName.Name = "lblDocumentName";
            this.lblDocumentName.Size = new System.Drawing.Size(24, 13);
            this.lblDocumentName.TabIndex = 6;
            this.lblDocumentName.Text = "&Title:";
            // 
            // lblRepository
            // 
            this.lblRepository.Location = new System.Drawing.Point(9, 49);
            this.lblRepository.Name = "lblRepository";
            this.lblRepository.Size = new System.Drawing.Size(50, 13);
            this.lblRepository.TabIndex = 3;
            this.lblRepository.Text = "C&ollection:";
            // 
            // lstFileType
            // 
            this.lstFileType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFileType.Location = new System.Drawing.Point(99, 23);
            this.lstFileType.Name = "lstFileType";
            this.lstFileType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lstFileType.Properties.DropDownRows = 15;
            this.lstFileType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.lstFileType.Size = new System.Drawing.Size(407, 20);
            this.lstFileType.TabIndex = 1;
            this.lstFileType.SelectedIndexChanged += new System.EventHandler(this.lstFileType_SelectedIndexChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(446, 509);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActivate.Enabled = false;
            this.btnActivate.Location = new System.Drawing.Point(333, 509);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(107, 23);
            this.btnActivate.TabIndex = 2;
            this.btnActivate.Text = "Acti&vate...";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(527, 509);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // timerLoadConnect
            // 
            this.timerLoadConnect.Tick += new System.EventHandler(this.timerLoadConnect_Tick);
            // 
            // popupMenuDocumentName
            // 
            this.popupMenuDocumentName.Manager = this.barManagerForPopupMenu;
            this.popupMenuDocumentName.Name = "popupMenuDocumentName";
            // 
            // barManagerForPopupMenu
            // 
            this.barManagerForPopupMenu.DockControls.Add(this.barDockControlTop);
            this.barManagerForPopupMenu.DockControls.Add(this.barDockControlBottom);
            this.barManagerForPopupMenu.DockControls.Add(this.barDockControlLeft);
            this.barManagerForPopupMenu.DockControls.Add(this.barDockControlRight);
            this.barManagerForPopupMenu.Form = this;
            this.barManagerForPopupMenu.MaxItemId = 7;
            this.barManagerForPopupMenu.ToolTipController = this.toolTipControllerForPopupMenu;
            // 
            // toolTipControllerForPopupMenu
            // 
            this.toolTipControllerForPopupMenu.AutoPopDelay = 20000;
            // 
            // popupMenuDateFormat
            // 
            this.popupMenuDateFormat.Manager = this.barManagerForPopupMenu;
            this.popupMenuDateFormat.Name = "popupMenuDateFormat";
            // 
            // SetupDialog
            // 
            this.AcceptButton = this.btnConnect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(614, 544);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpDocuments);
            this.Controls.Add(this.grpServer);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export to DocuShare - {0} - Setup{1}";
            this.Load += new System.EventHandler(this.SetupDialog_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SetupDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grpServer)).EndInit();
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDomain.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUserName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUrl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpDocuments)).EndInit();
            this.grpDocuments.ResumeLayout(false);
            this.grpDocuments.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDateFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDocumentName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRepository.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstExpressIndexField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstContentType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFileType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDocumentName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerForPopupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDateFormat)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl grpServer;
        private DevExpress.XtraEditors.SimpleButton btnConnect;
        private DevExpress.XtraEditors.TextEdit txtPassword;
        private DevExpress.XtraEditors.LabelControl lblPassword;
        private DevExpress.XtraEditors.TextEdit txtUserName;
        private DevExpress.XtraEditors.LabelControl lblUserName;
        private DevExpress.XtraEditors.TextEdit txtUrl;
        private DevExpress.XtraEditors.LabelControl lblUrl;
        private DevExpress.XtraEditors.CheckEdit chkLog;
        private DevExpress.XtraEditors.GroupControl grpDocuments;
        private DevExpress.XtraEditors.LabelControl lblIndexFields;
        private DevExpress.XtraEditors.ComboBoxEdit lstContentType;
        private DevExpress.XtraEditors.LabelControl lblFileType;
        private DevExpress.XtraEditors.LabelControl lblDocumentName;
        private DevExpress.XtraEditors.LabelControl lblRepository;
        private DevExpress.XtraEditors.ComboBoxEdit lstFileType;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox lstExpressIndexField;
        private DevExpress.XtraEditors.SimpleButton btnFileType;
        private DevExpress.XtraTreeList.TreeList lstMapping;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colDocuShare;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colExpress;
        private DevExpress.XtraEditors.SimpleButton btnDocumentName;
        private DevExpress.XtraEditors.SimpleButton btnRepository;
        private DevExpress.XtraEditors.TextEdit txtDocumentName;
        private DevExpress.XtraEditors.TextEdit txtRepository;
        private DevExpress.XtraEditors.LabelControl lblContentType;
        private DevExpress.XtraEditors.LabelControl txtSampleDocumentName;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnActivate;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.Timer timerLoadConnect;
        private DevExpress.XtraBars.PopupMenu popupMenuDocumentName;
        private DevExpress.XtraBars.BarManager barManagerForPopupMenu;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SimpleButton btnDateFormat;
        private DevExpress.XtraEditors.TextEdit txtDateFormat;
        private DevExpress.XtraEditors.LabelControl lblDateFormat;
        private DevExpress.XtraEditors.TextEdit txtDomain;
        private DevExpress.XtraEditors.LabelControl lblDomain;
        private DevExpress.XtraBars.PopupMenu popupMenuDateFormat;
        private DevExpress.Utils.ToolTipController toolTipControllerForPopupMenu;
    }
}
