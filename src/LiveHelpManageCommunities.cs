/*
 * Shows the communities held in an XML document in a grid and lets the user add, edit or delete
 * them through a remote service client. Each operation first gathers input, from an edit dialog or
 * a yes/no confirmation. It then runs the service call as a background job inside a progress
 * dialog, swaps Document for the XML the service returns, and rebuilds the grid from it. Each grid
 * row keeps its community's Key in its Tag, and selection, edit and delete pass that key to the
 * service. Document must be set before the dialog becomes visible, and ServiceUrl before the first
 * service call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Service.FeedbackExplorer.Client;
using System.Xml;
using TELTATRO.LiveHelpCommonKit;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;


namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    public class LiveHelpManageCommunities : TELTATRO.AppKit.Dialog
    {
        #region Members

        #endregion

        #region Properties
        /// <summary>
        /// Read once, on the first access to Client; changing it afterwards has no effect on the
        /// existing client.
        /// </summary>
        public string ServiceUrl { get; set; }
        public XmlDocument Document { get; set; }

        private ServiceClient mClient;
        /// <summary>
        /// Creates the client lazily from ServiceUrl on first use and reuses that instance for
        /// every later add, edit and delete.
        /// </summary>
        private ServiceClient Client
        {
            get
            {
                if (mClient == null)
                {
                    mClient = new ServiceClient(ServiceUrl);
                }
                return mClient;
            }
        }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Holds the Key of the first selected row, or null. When the dialog becomes visible, the
        /// row with this key is preselected, so a caller can set it before showing the dialog and
        /// read it afterwards.
        /// </summary>
        public string SelectedCommunity { get; set; }
        /// <summary>
        /// Compared with PulseCommon.smCommunityUrlVersion to choose between the service calls that
        /// take a URL and those that do not; it is also handed to the edit dialog.
        /// </summary>
        public int ServerVersion { get; set; }
        #endregion

        #region Constructor
        public LiveHelpManageCommunities()
        {
            InitializeComponent();
            HelpSystemCSHID = "Manage_Communities_Dialog";

            mCommunities.SelectionChanged += new EventHandler(Communities_SelectionChanged);

        }

        #endregion

        #region Operations
        #endregion

        
        #region Form Operations
        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            this.groupBox1.Text = S.Get(72, "Communities");
            this.mOk.Text = S.Get(73, "OK");
            this.mAdd.Text = S.Get(74, "Add");
            this.mDelete.Text = S.Get(75, "Delete");
            this.Text = S.Get(77, "Manage Communities");
            this.mNameColumn.HeaderText = S.Get(125, "Name");
            this.mUrlColumn.HeaderText = S.Get(142, "Published Url");
            this.mCancel.Text = TELTATRO.AppKit.SharedStrings.DialogCancel;
            this.mEdit.Text = TELTATRO.AppKit.SharedStrings.Edit;
        }

        private void Communities_SelectionChanged(object sender, EventArgs e)
        {
            if (mCommunities.SelectedRows.Count > 0)
            {
                // When several rows are selected, only the first row's key is kept.
                SelectedCommunity = mCommunities.SelectedRows[0].Tag as string;
            }
            else
            {
                SelectedCommunity = null;
            }
        }

        /// <summary>
        /// Rebuilds the grid from each child of Document's root element and skips children whose
        /// Name attribute is empty. For each row, a key match is tested before a name match. A
        /// later matching row replaces an earlier one, so the last match wins. If nothing matches,
        /// the grid keeps its default selection.
        /// </summary>
        private void PopulateCommunityList(string selectedKey = null, string selectedName = null)
        {
            mCommunities.Rows.Clear();
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            DataGridViewRow selectedRow = null;

            foreach (XmlNode community in Document.DocumentElement)
            {
                string name = community.GetAttributeString("Name");
                string liveHelpKey = community.GetAttributeString("Key");
                string url = community.GetAttributeString("Url");
                if (!string.IsNullOrEmpty(name))
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(mCommunities);
                    row.SetValues(new object[] { name, url });
                    row.Tag = liveHelpKey;

                    // AddCommunity has no key for the new entry yet and passes only selectedName;
                    // EditCommunity and OnDialogVisible pass the key.
                    if (!string.IsNullOrEmpty(selectedKey) && liveHelpKey == selectedKey)
                    {
                        selectedRow = row;
                    }
                    else if (!string.IsNullOrEmpty(selectedName) && name == selectedName)
                    {
                        selectedRow = row;
                    }

                    rows.Add(row);
                }
            }
            // All rows are added in one AddRange call instead of one at a time.
            mCommunities.Rows.AddRange(rows.ToArray());
            if (selectedRow != null)
            {
                // Clears whatever the grid selected while rows were added, so only the matched row
                // stays selected.
                mCommunities.ClearSelection();
                selectedRow.Selected = true;
            }
            
        }

        /// <summary>
        /// If the edit dialog is cancelled or returns an empty name, nothing is sent. On success,
        /// the returned document replaces Document and the list is rebuilt with the new name
        /// selected.
        /// </summary>
        private void AddCommunity()
        {
            string newName = string.Empty;
            string newUrl = string.Empty;

            using (EditCommunityDialog dialog = new EditCommunityDialog())
            {
                dialog.Text = S.Get(140, "Add Community");
                dialog.ServerVersion = ServerVersion;
                if (dialog.Run(this) == DialogResult.OK)
                {
                    newName = dialog.NameText;
                    newUrl = dialog.Url;
                }
            }

            if (string.IsNullOrEmpty(newName))
            {
                // User cancelled the operation.
                return;
            }

            XmlDocument tempDoc = null;
            Exception exception = null;

            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                // The job only writes tempDoc and exception, both captured locals. Catching here
                // lets the error be reported after the progress dialog has closed.
                dialog.BackgroundJob += new EventHandler(delegate(object sender, EventArgs e)
                {
                    try
                    {
                        // Servers at or above the version accept a URL. Older servers get only the
                        // name, so any URL the user entered is not sent.
                        if (ServerVersion >= PulseCommon.smCommunityUrlVersion)
                        {
                            tempDoc = Client.AddCommunity(newName, newUrl);
                        }
                        else
                        {
                            tempDoc = Client.AddCommunity(newName);
                        }
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                }
                );
                // Covers both a progress dialog that did not end with OK and a call that returned
                // no document. Document and the grid stay unchanged, and a message appears only if
                // an exception was caught.
                if (dialog.Run(this) != System.Windows.Forms.DialogResult.OK || tempDoc == null)
                {
                    if (exception != null)
                    {
                        string message = null;
                        // Matches on the service's message text to show a localized duplicate-name
                        // message; any other message is shown as received.
                        if (exception.Message.Contains("A system with the name"))
                        {
                            message = string.Format(S.Get(78, "A system with the name '{0}' already exists. Please enter a unique name."), newName);
                        }
                        else
                        {
                            message = exception.Message;
                        }
                        
                        UA.ReportException(message);
                    }
                    return;
                }
            }

            // tempDoc is non-null here, because the null case returned above.
            if (tempDoc != null)
            {
                Document = tempDoc;
            }
            
            PopulateCommunityList(selectedName: newName);
        }

        /// <summary>
        /// Reads name, URL and key from the first selected row, in the grid's column order Name
        /// then Url. OnUpdateUI enables Edit only when exactly one row is selected, which keeps
        /// SelectedRows[0] valid.
        /// </summary>
        void EditCommunity()
        {
            string name = (string)this.mCommunities.SelectedRows[0].Cells[0].Value;
            string url = (string)this.mCommunities.SelectedRows[0].Cells[1].Value;
            string liveHelpKey = (string)this.mCommunities.SelectedRows[0].Tag;
            EditCommunity(liveHelpKey, name, url);
        }

        /// <summary>
        /// Newer servers update the key's name and URL together. Older ones only rename, with the
        /// arguments in the order name then key, so URL edits are not sent to them. The key does
        /// not change, so the edited row is reselected by key.
        /// </summary>
        void EditCommunity(string liveHelpKey, string name, string url)
        {
            string newName = null;
            string newUrl = null;

            using (EditCommunityDialog dialog = new EditCommunityDialog())
            {
                dialog.NameText = name;
                dialog.Url = url;
                dialog.ServerVersion = ServerVersion;
                if (dialog.Run(this) == DialogResult.OK)
                {
                    newName = dialog.NameText;
                    newUrl = dialog.Url;
                }
            }

            if (string.IsNullOrEmpty(newName))
            {
                // User cancelled the operation.
                return;
            }


            XmlDocument tempDoc = null;
            Exception exception = null;

            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                dialog.BackgroundJob += new EventHandler(delegate(object sender, EventArgs e)
                {
                    try
                    {
                        if (ServerVersion >= PulseCommon.smCommunityUrlVersion)
                        {
                            tempDoc = Client.UpdateCommunity(liveHelpKey, newName, newUrl);
                        }
                        else
                        {
                            tempDoc = Client.RenameCommunity(newName, liveHelpKey);
                        }
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                }
                );
                if (dialog.Run(this) != System.Windows.Forms.DialogResult.OK || tempDoc == null)
                {
                    if (exception != null)
                    {
                        UA.ReportException(exception.Message);
                    }
                    return;
                }
            }

            if (tempDoc != null)
            {
                Document = tempDoc;
            }
            
            PopulateCommunityList(liveHelpKey);
        }

        /// <summary>
        /// Picks the singular or plural warning by selection count, asks for confirmation, then
        /// collects the Tag key of every selected row.
        /// </summary>
        void DeleteCommunity()
        {
            string warningMessage = null;
            if (mCommunities.SelectedRows.Count == 1)
            {
                warningMessage = S.Get(79, "Deleting this community can not be undone. Are you sure you want to do this?");
            }
            else
            {
                warningMessage = S.Get(80, "Deleting the selected communities can not be undone. Are you sure you want to do this?");
            }
            

            if (!this.UA.ConfirmYesNo(warningMessage))
            {
                return;
            }

            List<string> communities = new List<string>();
            foreach (DataGridViewRow row in this.mCommunities.SelectedRows)
            {
                string liveHelpKey = (string)row.Tag;

                communities.Add(liveHelpKey);
            }

            DeleteCommunities(communities);
        }

        /// <summary>
        /// Sends all keys in one call. If the progress dialog does not end with OK, or no document
        /// comes back, the method returns with Document and the grid unchanged. Otherwise it
        /// repopulates the grid with no preselected row.
        /// </summary>
        void DeleteCommunities(List<string> communities)
        {
            XmlDocument tempDoc = null;
            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                dialog.BackgroundJob += new EventHandler(delegate(object sender, EventArgs e)
                {
                    tempDoc = Client.DeleteCommunities(communities.ToArray());
                });
                if (dialog.Run(this) != System.Windows.Forms.DialogResult.OK || tempDoc == null)
                {
                    return;
                }
            }

            if (tempDoc != null)
            {
                Document = tempDoc;
            }

            PopulateCommunityList();
        }

        /// <summary>
        /// Returns true for Add, Edit and Delete to mark the click handled; every other control
        /// goes to the base class.
        /// </summary>
        protected override bool OnControlClicked(Control c)
        {
            if (c == mAdd)
            {
                AddCommunity();
                return true;
            }
            else if (c == mEdit)
            {
                EditCommunity();
                return true;
            }
            else if (c == mDelete)
            {
                DeleteCommunity();
                return true;
            }
            else
            {
                return base.OnControlClicked(c);
            }
        }

        /// <summary>
        /// In preview mode the grid is left empty; otherwise it is filled and the row whose key
        /// equals SelectedCommunity is preselected.
        /// </summary>
        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
            if (!this.PreviewMode)
            {
                PopulateCommunityList(SelectedCommunity);
            }
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
            // Edit needs exactly one selected row and Delete at least one; these states guard the
            // SelectedRows[0] reads in EditCommunity.
            this.mEdit.Enabled = (this.mCommunities.SelectedRows.Count == 1);
            this.mDelete.Enabled = (this.mCommunities.SelectedRows.Count > 0);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds a read-only, full-row-select grid with Name, Url and a filler column. The filler
        /// column's Fill mode takes the leftover width.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mCommunities = new TELTATRO.AppKit.DataGridViewEx();
            this.mOk = new System.Windows.Forms.Button();
            this.mAdd = new System.Windows.Forms.Button();
            this.mDelete = new System.Windows.Forms.Button();
            this.mEdit = new System.Windows.Forms.Button();
            this.mCancel = new System.Windows.Forms.Button();
            this.mNameColumn = new TELTATRO.AppKit.DataGridViewTextBoxColumnEx();
            this.mUrlColumn = new TELTATRO.AppKit.DataGridViewTextBoxColumnEx();
            this.mFillerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mCommunities)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.mCommunities);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(529, 164);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Communities";
            // 
            // mCommunities
            // 
            this.mCommunities.AllowUserToAddRows = false;
            this.mCommunities.AllowUserToDeleteRows = false;
            this.mCommunities.AllowUserToResizeRows = false;
            this.mCommunities.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mCommunities.BackgroundColor = System.Drawing.Color.White;
            this.mCommunities.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mCommunities.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mNameColumn,
            this.mUrlColumn,
            this.mFillerColumn});
            this.mCommunities.Location = new System.Drawing.Point(10, 20);
            this.mCommunities.Name = "mCommunities";
            this.mCommunities.ReadOnly = true;
            this.mCommunities.RowHeadersVisible = false;
            this.mCommunities.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mCommunities.Size = new System.Drawing.Size(510, 133);
            this.mCommunities.TabIndex = 0;
            // 
            // mOk
            // 
            this.mOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOk.Location = new System.Drawing.Point(361, 187);
            this.mOk.Name = "mOk";
            this.mOk.Size = new System.Drawing.Size(87, 27);
            this.mOk.TabIndex = 4;
            this.mOk.Text = "OK";
            this.mOk.UseVisualStyleBackColor = true;
            // 
            // mAdd
            // 
            this.mAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mAdd.Location = new System.Drawing.Point(22, 186);
            this.mAdd.Name = "mAdd";
            this.mAdd.Size = new System.Drawing.Size(87, 27);
            this.mAdd.TabIndex = 1;
            this.mAdd.Text = "Add";
            this.mAdd.UseVisualStyleBackColor = true;
            // 
            // mDelete
            // 
            this.mDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mDelete.Location = new System.Drawing.Point(208, 186);
            this.mDelete.Name = "mDelete";
            this.mDelete.Size = new System.Drawing.Size(87, 27);
            this.mDelete.TabIndex = 3;
            this.mDelete.Text = "Delete";
            this.mDelete.UseVisualStyleBackColor = true;
            // 
            // mEdit
            // 
            this.mEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mEdit.Location = new System.Drawing.Point(115, 186);
            this.mEdit.Name = "mEdit";
            this.mEdit.Size = new System.Drawing.Size(87, 27);
            this.mEdit.TabIndex = 2;
            this.mEdit.Text = "Edit";
            this.mEdit.UseVisualStyleBackColor = true;
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(454, 187);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(87, 27);
            this.mCancel.TabIndex = 5;
            this.mCancel.Text = "Cancel";
            this.mCancel.UseVisualStyleBackColor = true;
            // 
            // mNameColumn
            // 
            this.mNameColumn.FillWeight = 189.6907F;
            this.mNameColumn.HeaderText = "Name";
            this.mNameColumn.Name = "mNameColumn";
            this.mNameColumn.ReadOnly = true;
            this.mNameColumn.DeviceIndependentWidth = 180;
            // 
            // mUrlColumn
            // 
            this.mUrlColumn.HeaderText = "Published Url";
            this.mUrlColumn.Name = "mUrlColumn";
            this.mUrlColumn.ReadOnly = true;
            this.mUrlColumn.DeviceIndependentWidth = 280;
            // 
            // mFillerColumn
            // 
            this.mFillerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.mFillerColumn.FillWeight = 10.30928F;
            this.mFillerColumn.HeaderText = "";
            this.mFillerColumn.Name = "mFillerColumn";
            this.mFillerColumn.ReadOnly = true;
            // 
            // LiveHelpManageCommunities
            // 
            this.AcceptButton = this.mOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(553, 226);
            this.Controls.Add(this.mCancel);
            this.Controls.Add(this.mEdit);
            this.Controls.Add(this.mDelete);
            this.Controls.Add(this.mOk);
            this.Controls.Add(this.mAdd);
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(569, 264);
            this.Name = "LiveHelpManageCommunities";
            this.Text = "Manage Communities";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mCommunities)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridView mCommunities;
        private System.Windows.Forms.Button mOk;
        private System.Windows.Forms.Button mAdd;
        private System.Windows.Forms.Button mDelete;
        private System.Windows.Forms.Button mEdit;
        /// <summary>
        /// Column order matters: EditCommunity reads Cells[0] as the name and Cells[1] as the URL.
        /// </summary>
        private TELTATRO.AppKit.DataGridViewTextBoxColumnEx mNameColumn;
        private TELTATRO.AppKit.DataGridViewTextBoxColumnEx mUrlColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mFillerColumn;
        private System.Windows.Forms.Button mCancel;
    }
    

}
