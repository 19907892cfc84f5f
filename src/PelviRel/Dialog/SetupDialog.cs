/*
 * Shows a setup dialog. The user enters server connection settings, connects through m_DocuShare,
 * and then edits the export settings for documents: file type, collection, title template, object
 * type, index field mapping and date format. The caller fills the internal properties, calls
 * ShowDialog(bool), and reads the properties and Connected back afterwards. The constructor builds
 * the combo and menu contents from the job and the exporters. Load wires the license events and,
 * when asked to, starts a one-shot timer that presses Connect. Any credential edit calls
 * Disconnect, which locks the document group until the next successful connect. OK validates
 * everything before it sets DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using CB;
using GALRANIA.Common;
using PelviRel.DocuShare;
using Kofax.Eclipse.Base;

namespace PelviRel.Dialog {
    public partial class SetupDialog : XtraForm {
        /// <summary>
        /// Format on the dialogue's caption
        /// </summary>
        private string m_CaptionFormat;
        /// <summary>
        /// URL of the server
        /// </summary>
        internal string Url {
            get {
                // Both the getter and the setter trim, so leading or trailing spaces never reach
                // the connection call or the credential comparison in btnConnect_Click.
                return txtUrl.Text.Trim();
            }
            set {
                txtUrl.Text = value.Trim();
            }
        }
        /// <summary>
        /// Directory to store on the log file
        /// </summary>
        private readonly string m_LogDirectory;
        /// <summary>
        /// Are we connected to the server?
        /// </summary>
        internal bool Connected {
            get {
                // Holds the requested state while the dialog opens. After FormClosing it holds
                // whether the server was actually connected when the dialog closed.
                return m_Connected;
            }
        }
        /// <summary>
        /// Are we connected to the server?
        /// </summary>
        private bool m_Connected;
        /// <summary>
        /// URL used on the last connection
        /// </summary>
        private string m_Connected_Url;
        /// <summary>
        /// User name used on the last connection
        /// </summary>
        private string m_Connected_UserName;
        /// <summary>
        /// Password used on the last connection
        /// </summary>
        private string m_Connected_Password;
        /// <summary>
        /// Domain used on the last connection
        /// </summary>
        private string m_Connected_Domain;
        /// <summary>
        /// Name or User name
        /// </summary>
        internal string UserName {
            get {
                return txtUserName.Text.Trim();
            }
            set {
                txtUserName.Text = value.Trim();
            }
        }
        /// <summary>
        /// Password
        /// </summary>
        internal string Password {
            get {
                return txtPassword.Text.Trim();
            }
            set {
                txtPassword.Text = value.Trim();
            }
        }
        /// <summary>
        /// The current server
        /// </summary>
        private readonly IDestination m_DocuShare = new DestDocuShare();
        /// <summary>
        /// Domain
        /// </summary>
        internal string Domain {
            get {
                return txtDomain.Text.Trim();
            }
            set {
                txtDomain.Text = value.Trim();
            }
        }
        /// <summary>
        /// Are we logging the communication
        /// </summary>
        internal bool Log {
            get {
                return chkLog.Checked;
            }
            private set {
                chkLog.Checked = value;
            }
        }
        /// <summary>
        /// The product id of the output converter
        /// </summary>
        internal Guid FileType {
            get {
                // This casts whatever item is selected in lstFileType. The list holds only
                // FileType objects built in the constructor.
                return ((FileType)lstFileType.SelectedItem).Id;
            }
            set {
                // The setter clears the selection first, so an Id matching no entry leaves nothing
                // selected rather than keeping the old choice.
                lstFileType.SelectedIndex = -1;
                foreach (FileType Entry in m_FileType) {
                    if (value == Entry.Id) {
                        lstFileType.SelectedItem = Entry;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// File types available for the export
        /// </summary>
        private readonly List<FileType> m_FileType;
        /// <summary>
        /// Repository selected by the user
        /// </summary>
        internal string Repository {
            get {
                // This is the display path of the collection. txtRepository is read-only, so it
                // changes only through this setter or the Browse dialog.
                return txtRepository.Text;
            }
            set {
                txtRepository.Text = value;
            }
        }
        /// <summary>
        /// Id of the collection selected by the user
        /// </summary>
        internal string RepositoryId {
            get {
                // The backing m_CollectionId is set together with Repository when the user picks a
                // folder in the Browse dialog.
                return m_CollectionId;
            }
            set {
                m_CollectionId = value;
            }
        }
        /// <summary>
        /// Id of the collection selected by the user
        /// </summary>
        private string m_CollectionId;
        /// <summary>
        /// Document name given by the user
        /// </summary>
        internal string DocumentName {
            get {
                // Text read back is passed through Normalize. btnOK_Click and the sample preview
                // apply the same Normalize call before evaluating the title.
                return EvaluateDocumentName.Instance.Normalize(txtDocumentName.Text);
            }
            set {
                // Values set by the caller go through Localize before they are shown in the text
                // box.
                txtDocumentName.Text = EvaluateDocumentName.Instance.Localize(value);
            }
        }
        /// <summary>
        /// Content type of the object
        /// </summary>
        internal ContentType ContentType {
            get {
                // This returns the object chosen when OK last succeeded. Until then it returns the
                // default ContentType created with the field.
                return m_ContentType;
            }
            set {
                // The setter only writes the combo text, with no selected item.
                // UpdateIndexFieldMapping and btnOK_Click therefore also resolve the type by
                // matching this text against each item's ToString.
                lstContentType.Text = value.Name;
            }
        }
        /// <summary>
        /// Content type of the object
        /// </summary>
        private ContentType m_ContentType = new ContentType();
        /// <summary>
        /// Index field mapping
        /// </summary>
        internal Dictionary<string, string> IndexFieldMapping {
            get {
                Dictionary<string, string> aResult = new Dictionary<string, string>();
                // The result is read from the grid rows, not from m_IndexFieldMapping, so it
                // reflects the user's edits. It maps each DocuShare property Id to the chosen
                // Express field name, which is empty when unmapped.
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode aNode in lstMapping.Nodes) {
                    // When two rows share an Id, the first row wins and later rows are skipped.
                    if (!aResult.ContainsKey(((IndexField)aNode.GetValue(colDocuShare)).Id)) {
                        aResult.Add(((IndexField)aNode.GetValue(colDocuShare)).Id, (string)aNode.GetValue(colExpress));
                    }
                }
                return aResult;
            }
            set {
                // The setter clears the rows and only stores the dictionary. Rows are rebuilt
                // later by UpdateIndexFieldMapping, which looks each property Id up in the stored
                // dictionary.
                lstMapping.Nodes.Clear();
                m_IndexFieldMapping = value;
            }
        }
        /// <summary>
        /// Index to DalmeNix 3 field
        /// </summary>
        private Dictionary<string, string> m_IndexFieldMapping;
        /// <summary>
        /// Date format
        /// </summary>
        internal string DateFormat {
            get {
                return txtDateFormat.Text;
            }
            set {
                txtDateFormat.Text = value;
            }
        }
        /// <summary>
        /// List of the index field names defined in the current job
        /// </summary>
        private readonly List<string> m_IndexFieldNames;
        /// <summary>
        /// List of the index field values defined in the current job
        /// </summary>
        private readonly List<string> m_IndexFieldValues;
        /// <summary>
        /// License data
        /// </summary>
        private readonly IApplication m_LicenseData;
        /// <summary>
        /// Time the setup was started
        /// </summary>
        private readonly DateTime m_SetupStart;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logDirectory">Directory where the log files are stored</param>
        /// <param name="log">Log the communication</param>
        /// <param name="exporters">Output converters present on this computer</param>
        /// <param name="job">The current job</param>
        /// <param name="releaseData">Release data with all the named values found in the release dialog</param>
        /// <param name="licenseData">License data</param>
        internal SetupDialog(string logDirectory, bool log, IEnumerable<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData) {
            // InitializeComponent must run first, because every later step fills controls that it
            // creates.
            InitializeComponent();
            m_LogDirectory = logDirectory;
            m_IndexFieldMapping = new Dictionary<string, string>();
            m_IndexFieldNames = new List<string>();
            m_IndexFieldValues = new List<string>();
            // Each job field yields a name for the menus and a parallel value of "@" plus its
            // label. The values feed the title preview and validation as sample index data.
            if (null != job.IndexFields) {
                foreach (IIndexField IndexField in job.IndexFields) {
                    m_IndexFieldNames.Add(IndexField.Label);
                    m_IndexFieldValues.Add("@" + IndexField.Label);
                }
            }
            // The bar manager's links are forced into existence before UpdateMenu fills the two
            // popup menus.
            barManagerForPopupMenu.ForceLinkCreate();
            EvaluateDocumentName.Instance.UpdateMenu(popupMenuDocumentName, popupMenuDocumentName_ItemClick, m_IndexFieldNames);
            EvaluateDateFormat.Instance.UpdateMenu(popupMenuDateFormat, popupMenuDateFormat_ItemClick, m_IndexFieldNames);
            this.Log = log;
            m_LicenseData = licenseData;
            m_SetupStart = DateTime.Now;
            m_FileType = new List<FileType>();
            foreach (IExporter Exporter in exporters) {
                // Only exporters implementing both IDocumentOutputConverter and IExporterEx become
                // selectable file types. All others are ignored.
                if (Exporter is IDocumentOutputConverter && Exporter is IExporterEx) {
                    m_FileType.Add(new FileType(Exporter as IExporterEx, job, releaseData));
                }
            }
            lstFileType.Properties.Items.AddRange(m_FileType);
            List<string> IndexFieldNames = new List<string>();
            // The empty first entry lets a DocuShare property be left unmapped. btnOK_Click treats
            // an empty value as "not mapped".
            IndexFieldNames.Add(string.Empty);
            IndexFieldNames.AddRange(m_IndexFieldNames);
            lstExpressIndexField.Items.AddRange(IndexFieldNames);
        }
        /// <summary>
        /// Display the dialog
        /// </summary>
        /// <param name="connected">True to connect to DocuShare, false otherwise</param>
        /// <returns>Result of the interaction with the user</returns>
        public DialogResult ShowDialog(bool connected) {
            // This must be stored before ShowDialog, because SetupDialog_Load reads it to decide
            // whether to connect automatically.
            m_Connected = connected;
            return ShowDialog();
        }
        /// <summary>
        /// Update the dialog
        /// </summary>
        private void SetupDialog_Load(object sender, EventArgs e) {
            // The minimum size is the designed size, so the form can grow but never shrink below
            // its layout. The maximum is the primary screen size.
            MaximumSize = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            MinimumSize = new Size(this.Size.Width, this.Size.Height);
            // The designer caption holds {0} and {1} placeholders. It must be captured before
            // InitExportConnectorSettings overwrites Text with the formatted caption.
            m_CaptionFormat = this.Text;
            // These subscriptions are removed again in SetupDialog_FormClosing, so the static
            // events do not keep calling a closed dialog.
            ExportConnectorSettings.Activated += OnActivated;
            ExportConnectorSettings.Expired += OnExpired;
            InitExportConnectorSettings();
            // The connection is started from the timer rather than directly here, so the dialog
            // can appear before Connect runs.
            timerLoadConnect.Enabled = m_Connected;
        }
        /// <summary>
        /// Before closing the dialog, takes a snapshot of the connection state of the server
        /// </summary>
        private void SetupDialog_FormClosing(object sender, FormClosingEventArgs e) {
            // The connection state is captured before Disconnect closes the connection. Otherwise
            // Connected would always read false after the dialog closes.
            m_Connected = (null != m_DocuShare) && m_DocuShare.Connected;
            ExportConnectorSettings.Activated -= OnActivated;
            ExportConnectorSettings.Expired -= OnExpired;
            Disconnect();
        }
        /// <summary>
        /// Connect to the server on launch
        /// </summary>
        private void timerLoadConnect_Tick(object sender, EventArgs e) {
            // The timer disables itself first, so the automatic connect runs only once.
            timerLoadConnect.Enabled = false;
            // Copying the current credentials makes the comparison in btnConnect_Click see them as
            // unchanged when the automatic connect is made.
            m_Connected_Url = Url;
            m_Connected_UserName = UserName;
            m_Connected_Password = Password;
            m_Connected_Domain = Domain;
            btnConnect.PerformClick();
        }
        /// <summary>
        /// Enable or disable the button depending on the content of the Url field
        /// </summary>
        private void txtUrl_EditValueChanged(object sender, EventArgs e) {
            // The button is enabled before Disconnect runs, because Disconnect picks the
            // AcceptButton from btnConnect.Enabled. An empty trimmed URL makes Cancel the default.
            btnConnect.Enabled = 0 < Url.Length;
            Disconnect();
        }
        /// <summary>
        /// Disconnect the current user
        /// </summary>
        private void txtUserName_EditValueChanged(object sender, EventArgs e) {
            // Any credential change invalidates the open connection and locks the document
            // settings until Connect is pressed again.
            Disconnect();
        }
        /// <summary>
        /// Disconnect the current user
        /// </summary>
        private void txtPassword_EditValueChanged(object sender, EventArgs e) {
            Disconnect();
        }
        /// <summary>
        /// Disconnect the current user
        /// </summary>
        private void txtDomain_EditValueChanged(object sender, EventArgs e) {
            Disconnect();
        }
        /// <summary>
        /// Connect to the server
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e) {
            using (WaitCursor WaitCursor = new WaitCursor(this)) {
                try {
                    // Any previous connection is closed first, so a failure below always leaves
                    // the dialog in the disconnected state.
                    Disconnect();
                    // This throws on a malformed URL or an empty user name. The catch below shows
                    // the message and the handler continues with m_DocuShare not connected.
                    CheckConnectionSettings();
                    Cursor.Current = Cursors.WaitCursor;
                    // An empty string is passed to Open when logging is off.
                    string LogDirectory = string.Empty;
                    if (Log) {
                        // The confirmation defaults to No (Button2). Declining throws, so the
                        // connect is aborted through the same catch path as any other error.
                        if (DialogResult.Yes != XtraMessageBox.Show(string.Format("Logging is enabled.\r\n\r\nThe communication information will be saved in:\r\n{0}\r\n\r\nThis option should only be used temporarily during testing.\r\n\r\nDo you want to continue?", m_LogDirectory), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)) {
                            throw new Exception("Connect cancelled by user.");
                        }
                        LogDirectory = m_LogDirectory;
                    }
                    m_DocuShare.Open(LogDirectory, new Uri(Url), UserName, Password, Domain, true);
                } catch (Exception Exc) {
                    // The wait cursor is closed before the message box, so the box is not shown
                    // under a busy cursor.
                    WaitCursor.Close();
                    XtraMessageBox.Show(Exc.Message, Text);
                }
                // The content types and mapping rows are cleared when the connection failed or
                // when any credential differs from the last attempt. The m_Connected_* fields
                // start as null, so the first comparison always differs.
                if (!m_DocuShare.Connected || string.Compare(m_Connected_Url, Url) != 0 || string.Compare(m_Connected_UserName, UserName) != 0 || string.Compare(m_Connected_Password, Password) != 0 || string.Compare(m_Connected_Domain, Domain) != 0) {
                    lstContentType.Properties.Items.Clear();
                    lstMapping.Nodes.Clear();
                }
                m_Connected_Url = Url;
                m_Connected_UserName = UserName;
                m_Connected_Password = Password;
                m_Connected_Domain = Domain;
                // On success the types are reloaded from the server and the mapping rows are
                // rebuilt. OK becomes the default button and the title caret moves to the end of
                // the text.
                if (m_DocuShare.Connected) {
                    lstContentType.Properties.Items.Clear();
                    lstContentType.Properties.Items.AddRange(m_DocuShare.GetTypes());
                    UpdateIndexFieldMapping();
                    AcceptButton = btnOK;
                    grpDocuments.Enabled = true;
                    btnOK.Enabled = true;
                    txtDocumentName.SelectionStart = txtDocumentName.Text.Length;
                    txtDocumentName.SelectionLength = 0;
                } else {
                    AcceptButton = btnCancel;
                    grpDocuments.Enabled = false;
                    btnOK.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Enable or disable the setup button depending on the selected file type
        /// </summary>
        private void lstFileType_SelectedIndexChanged(object sender, EventArgs e) {
            // The Setup button is usable only for file types that report IsCustomizable.
            btnFileType.Enabled = ((FileType)lstFileType.SelectedItem).IsCustomizable;
        }
        /// <summary>
        /// Display the file customiztion
        /// </summary>
        private void btnFileType_Click(object sender, EventArgs e) {
            ((FileType)lstFileType.SelectedItem).Setup();
        }
        /// <summary>
        /// Display a dialog to allow the user to select the repository
        /// </summary>
        private void btnRepository_Click(object sender, EventArgs e) {
            // The current collection path seeds the browser. Cancelling leaves both the path and
            // m_CollectionId unchanged.
            using (BrowseFolderDialog Dialog = new BrowseFolderDialog(m_DocuShare)) {
                Dialog.Folder = txtRepository.Text;
                if (DialogResult.OK == Dialog.ShowDialog()) {
                    txtRepository.Text = Dialog.Folder;
                    m_CollectionId = Dialog.FolderId;
                }
            }
        }
        /// <summary>
        /// Update the example document name
        /// </summary>
        private void txtDocumentName_EditValueChanged(object sender, EventArgs e) {
            try {
                // The title is evaluated with fixed sample arguments, the setup start time and the
                // "@label" placeholders to build a live preview.
                txtSampleDocumentName.Text = EvaluateDocumentName.Instance.Evaluate(EvaluateDocumentName.Instance.Normalize(txtDocumentName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues);
                // A successful evaluation restores the normal text color by copying it from
                // txtUrl.
                txtDocumentName.Properties.Appearance.ForeColor = txtUrl.Properties.Appearance.ForeColor;
            } catch (Exception) {
                // Any evaluation error clears the preview and turns the title red. btnOK_Click
                // reports the same failure as "Invalid Document title."
                txtSampleDocumentName.Text = string.Empty;
                txtDocumentName.Properties.Appearance.ForeColor = Color.Red;
            }
        }
        /// <summary>
        /// Display the popupmenu
        /// </summary>
        private void btnDocumentName_Click(object sender, EventArgs e) {
            // The button location is relative to grpDocuments, so the group's offset is added
            // before converting to screen coordinates. With the designer layout, (513,68) plus
            // height 23 plus group (12,138) gives client point (525,229), just below the button.
            Point Point = btnDocumentName.Location;
            Point.Offset(0, btnDocumentName.Height);
            Point.Offset(grpDocuments.Location);
            popupMenuDocumentName.ShowPopup(PointToScreen(Point));
        }
        /// <summary>
        /// Update the value of the field.
        /// </summary>
        private void popupMenuDocumentName_ItemClick(object sender, ItemClickEventArgs e) {
            // EvaluateText.UpdateText applies the clicked menu item to the title box, which raises
            // its change handler and refreshes the preview.
            EvaluateText.UpdateText(txtDocumentName, e.Item);
        }
        /// <summary>
        /// Update the list of the index field
        /// </summary>
        private void lstContentType_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                UpdateIndexFieldMapping();
            } catch (Exception Exc) {
                XtraMessageBox.Show(Exc.Message, Text);
            }
        }
        /// <summary>
        /// Display the dialog to activate the license
        /// </summary>
        private void btnActivate_Click(object sender, EventArgs e) {
            // The activation dialog opens only under the same conditions that make btnActivate
            // visible and enabled in InitExportConnectorSettings. It is pre-filled with the stored
            // activation code.
            if (ExportConnectorSettings.Instance.ExpressActivated) {
                if (!ExportConnectorSettings.Instance.IsActivated || ExportConnectorSettings.Instance.IsExpiring) {
                    ActivationDialog Dialog = new ActivationDialog(m_LicenseData);
                    Dialog.ActivationCode = ExportConnectorSettings.Instance.ActivationCode;
                    Dialog.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Close the dialog box
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            // DialogResult is reset to None first, so any validation failure below keeps the form
            // open. Only the last line of the try sets OK.
            DialogResult = DialogResult.None;
            try {
                // Each check focuses the offending control and then throws. The single catch at
                // the end shows the message, so the checks run in order and stop at the first
                // failure.
                CheckConnectionSettings();
                if (null == lstFileType.SelectedItem) {
                    lstFileType.Focus();
                    throw new Exception("Please select the file type.");
                }
                if (string.IsNullOrEmpty(Repository)) {
                    txtRepository.Focus();
                    throw new Exception("Please Browse to select a collection.");
                }
                try {
                    // This runs the same sample evaluation as the live preview. Only success or
                    // failure matters here, and the result is discarded.
                    EvaluateDocumentName.Instance.Evaluate(EvaluateDocumentName.Instance.Normalize(txtDocumentName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues);
                } catch(Exception) {
                    txtDocumentName.Focus();
                    throw new Exception("Invalid Document title.");
                }
                if (string.Empty == lstContentType.Text) {
                    lstContentType.Focus();
                    throw new Exception("Please select the object type.");
                }
                ContentType ContentType = null;
                // The object type is matched by display text against each item's ToString, because
                // the combo text may have been set without an item being selected.
                foreach (ContentType Entry in lstContentType.Properties.Items) {
                    if (lstContentType.Text == Entry.ToString()) {
                        ContentType = Entry;
                        break;
                    }
                }
                if (null == ContentType) {
                    lstContentType.Focus();
                    throw new Exception("Invalid object type.");
                }
                // The chosen object type is committed to m_ContentType only after it has been
                // resolved, so the ContentType property changes only on a valid selection.
                m_ContentType = ContentType;
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode Node in lstMapping.Nodes) {
                    string ExpressIndexFieldName = (string)Node.GetValue(colExpress);
                    // A non-empty Express name must be one of the combo items. That list is the
                    // job's field labels plus the empty entry.
                    if (!string.IsNullOrEmpty(ExpressIndexFieldName) && !lstExpressIndexField.Items.Contains(ExpressIndexFieldName)) {
                        lstMapping.Focus();
                        throw new Exception(string.Format("Express index field '{0}' does not exist.", ExpressIndexFieldName));
                    }
                    IndexField IndexField = (IndexField)Node.GetValue(colDocuShare);
                    // A required DocuShare property fails validation when it is mapped to the
                    // empty entry.
                    if (IndexField.Required && string.IsNullOrEmpty(ExpressIndexFieldName)) {
                        lstMapping.Focus();
                        throw new Exception(string.Format("Property '{0}' is required and must be mapped.", IndexField));
                    }
                }
                if (txtDateFormat.Enabled) {
                    txtDateFormat.Focus();
                    // Each marker starts at -1 and is set to 1 the first time its token is seen. A
                    // second DD, MM or YYYY therefore throws "defined twice".
                    int IY = -1;
                    int miIM = -1;
                    int miID = -1;
                    // A '?' consumes one character. DD, MM and YYYY consume two, two and four
                    // characters. Anything else throws and quotes the rest of the string. For
                    // example, "DD?MM?YYYY" passes, while "DD/MM/YYYY" fails at '/' with "invalid
                    // character: /MM/YYYY".
                    for (int I = 0; I < DateFormat.Length; ) {
                        if ('?' == DateFormat[I]) {
                            I += 1;
                        } else if (I <= DateFormat.Length - 2 && "DD" == DateFormat.Substring(I, 2)) {
                            if (-1 != miID) {
                                throw new Exception("Unexpected date format: the day is defined twice.");
                            }
                            miID = 1;
                            I += 2;
                        } else if (I <= DateFormat.Length - 2 && "MM" == DateFormat.Substring(I, 2)) {
                            if (-1 != miIM) {
                                throw new Exception("Unexpected date format: the month is defined twice.");
                            }
                            miIM = 1;
                            I += 2;
                        } else if (I <= DateFormat.Length - 4 && "YYYY" == DateFormat.Substring(I, 4)) {
                            if (-1 != IY) {
                                throw new Exception("Unexpected date format: the year is defined twice.");
                            }
                            IY = 1;
                            I += 4;
                        } else {
                            throw new Exception(string.Format("Unexpected date format: invalid character: {0}.", DateFormat.Substring(I)));
                        }
                    }
                    // An empty format skips the loop entirely and fails here with "missing the
                    // day".
                    if (-1 == miID) {
                        throw new Exception("Unexpected date format: missing the day.");
                    }
                    if (-1 == miIM) {
                        throw new Exception("Unexpected date format: missing the month.");
                    }
                    if (-1 == IY) {
                        throw new Exception("Unexpected date format: missing the year.");
                    }
                }
                DialogResult = DialogResult.OK;
            } catch (Exception Exc) {
                XtraMessageBox.Show(Exc.Message, Text);
            }
        }
        /// <summary>
        /// Update the license state shown when the license is activated
        /// </summary>
        private void OnActivated(object sender, EventArgs e) {
            // When the license changes while the dialog is open, the Activate button and the
            // caption suffix are refreshed.
            InitExportConnectorSettings();
        }
        /// <summary>
        /// Update the license state shown when the license expires
        /// </summary>
        private void OnExpired(object sender, EventArgs e) {
            InitExportConnectorSettings();
        }
        /// <summary>
        /// Apply the license
        /// </summary>
        private void InitExportConnectorSettings() {
            // The Activate button shows when the license is not activated or is expiring. It is
            // clickable only when ExpressActivated is also true.
            btnActivate.Visible = !ExportConnectorSettings.Instance.IsActivated || ExportConnectorSettings.Instance.IsExpiring;
            btnActivate.Enabled = ExportConnectorSettings.Instance.ExpressActivated && btnActivate.Visible;
            // The version fills {0}. {1} becomes " - Trial mode" when expiring, with " (Expired)"
            // appended when expired. Otherwise it is empty when activated and " - Demonstration
            // mode" when not.
            this.Text = string.Format(m_CaptionFormat, Utilities.GetAssemblyVersion(GetType()), ExportConnectorSettings.Instance.IsExpiring ? " - Trial mode" + (ExportConnectorSettings.Instance.IsExpired ? " (Expired)" : string.Empty) : ExportConnectorSettings.Instance.IsActivated ? string.Empty : " - Demonstration mode");
        }
        /// <summary>
        /// Update the index mapping
        /// </summary>
        private void UpdateIndexFieldMapping() {
            try {
                // The rows are rebuilt from scratch each time, so switching object type discards
                // edits made for the previous type unless they were in m_IndexFieldMapping.
                lstMapping.Nodes.Clear();
                ContentType ContentType = null;
                // The selected item is preferred. When only text is set, such as by the
                // ContentType setter, the item whose ToString matches is used. With neither, the
                // grid stays empty.
                if (-1 != lstContentType.SelectedIndex) {
                    ContentType = (ContentType)lstContentType.SelectedItem;
                } else if (string.Empty != lstContentType.Text) {
                    foreach (ContentType Entry in lstContentType.Properties.Items) {
                        if (lstContentType.Text == Entry.ToString()) {
                            ContentType = Entry;
                            break;
                        }
                    }
                }
                if (null != ContentType) {
                    foreach (IndexField DocuShareIndexField in m_DocuShare.GetIndexFields(ContentType)) {
                        // Each DocuShare property is added only once, even if the server returns
                        // it more than once.
                        if (null == this.lstMapping.FindNodeByFieldValue(this.colDocuShare.FieldName, DocuShareIndexField)) {
                            DevExpress.XtraTreeList.Nodes.TreeListNode NewNode = this.lstMapping.AppendNode(new object[] { DocuShareIndexField, "" }, -1);
                            // A new row starts unmapped and takes the Express field stored for its
                            // Id in m_IndexFieldMapping, if one exists.
                            foreach (KeyValuePair<string, string> Entry in m_IndexFieldMapping) {
                                if (0 == string.Compare(DocuShareIndexField.Id, Entry.Key)) {
                                    NewNode.SetValue(this.colExpress, Entry.Value);
                                }
                            }
                        }
                    }
                }
            } catch (Exception Exc) {
                // Server errors are shown here instead of propagating, so callers such as
                // btnConnect_Click continue after a failed field lookup.
                XtraMessageBox.Show(Exc.Message, Text);
            }
        }
        /// <summary>
        /// Disconnect the current user
        /// </summary>
        private void Disconnect() {
            // The connection is closed each time the credentials change, Connect is pressed, or
            // the form closes.
            m_DocuShare.Close(true);
            // Enter triggers Connect when a URL is present and Cancel otherwise.
            AcceptButton = btnConnect.Enabled ? btnConnect : btnCancel;
            grpDocuments.Enabled = false;
            btnOK.Enabled = false;
        }
        /// <summary>
        /// Check the value of the connection parameters
        /// </summary>
        private void CheckConnectionSettings() {
            // The trimmed values are written back into the boxes. If trimming changes a box's
            // text, that box's change handler runs and disconnects.
            Url = Url;
            UserName = UserName;
            Password = Password;
            Domain = Domain;
            // The Uri constructor throws on a malformed URL, and callers show the exception
            // message. Password and domain may be empty.
            new Uri(Url);
            if (string.IsNullOrEmpty(UserName)) {
                txtUserName.Focus();
                throw new Exception("Please enter a valid User name.");
            }
        }
        /// <summary>
        /// Display the date format options
        /// </summary>
        private void btnDateFormat_Click(object sender, EventArgs e) {
            // This uses the same coordinate conversion as btnDocumentName_Click. With the designer
            // layout, (513,332) plus 23 plus (12,138) gives client point (525,493).
            Point Point = btnDateFormat.Location;
            Point.Offset(0, btnDateFormat.Height);
            Point.Offset(grpDocuments.Location);
            popupMenuDateFormat.ShowPopup(PointToScreen(Point));
        }
        /// <summary>
        /// Update the value of the datetime field
        /// </summary>
        private void popupMenuDateFormat_ItemClick(object sender, ItemClickEventArgs e) {
            // The clicked menu item is applied to the date format box through the same helper that
            // the title menu uses.
            EvaluateText.UpdateText(txtDateFormat, e.Item);
        }
    }
}
