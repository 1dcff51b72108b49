/*
 * Shows a list of help topics split by their sync action across four tabs: new, removed, updated
 * and excluded. It also lets the user pair a topic with a community topic through a reassign-link
 * command. SyncTopics is the shared state: every view filters it on demand, and the reassign steps
 * change topic actions and move community entries in and out of it. OnDialogInit replaces three
 * designer grids with runtime grids that carry a context menu, then fills the current tab. After
 * each change, ShowCurrentView redraws the visible grid and ShowViewCounts rewrites the tab
 * titles, whose counts the command later reads back.
 */
namespace TELTATRO.LiveHelpFlareIntegrationKit
{
	using TELTATRO.AppKit;
	using TELTATRO.XmlKit;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;

	public class LiveHelpSyncDialog : Dialog
	{
		/// <summary>
		/// Built in OnDialogInit from the matching holder grid and put in its place on the page;
		/// the excluded tab keeps its designer grid, which gets no context menu.
		/// </summary>
		CustomDataGridView mAddingGrid;
		CustomDataGridView mRemovingGrid;
		CustomDataGridView mUpdatingGrid;

		IContainer components;
		Button mOK;
		Button mCancel;
		TabControl mTabControl;
		TabPage mAddingPage;
		TabPage mRemovingPage;
		TabPage mUpdatingPage;
		TabPage mExcludedPage;
		DataGridView mAddingGridHolder;
		DataGridView mRemovingGridHolder;
		DataGridView mUpdatingGridHolder;
		DataGridView mExcludedGrid;
		Label mAddingLabel;
		DataGridViewTextBoxColumn mAddingTitleColumn;
		DataGridViewTextBoxColumn mAddingPathColumn;
		DataGridViewTextBoxColumn mRemovingTitleColumn;
		DataGridViewTextBoxColumn mRemovingPathColumn;
		DataGridViewTextBoxColumn mExcludedTitleColumn;
		DataGridViewTextBoxColumn mExcludedPathColumn;
		Label mRemovingLabel;
		Label mUpdatingLabel;
		Label mExcludingLabel;
		DataGridViewTextBoxColumn mUpdatingChangeColumn;
		DataGridViewTextBoxColumn mUpdatingTitleColumn;
		DataGridViewTextBoxColumn mUpdatingPathColumn;

		/// <summary>
		/// Every view filters this list and the reassign steps add to or remove from it.
		/// OnDialogInit reads it, so it must be assigned before the dialog is shown outside preview
		/// mode.
		/// </summary>
		public List<LiveHelpSyncTopic> SyncTopics { get; set; }

		public LiveHelpSyncDialog()
		{
			InitializeComponent();

			HelpSystemCSHID = "Remap_Community_Topics_Dialog";
		}

		/// <summary>
		/// Tab titles get no counts here; ShowViewCounts later overwrites them with "(n)" suffixes.
		/// </summary>
		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			mOK.Text = SharedStrings.DialogOK;
			mCancel.Text = SharedStrings.DialogCancel;

			mAddingPage.Text = S.Get(54, "New Topics:");
			mRemovingPage.Text = S.Get(55, "Remove Topics:");
			mUpdatingPage.Text = S.Get(56, "Update Topics:");
			mExcludedPage.Text = S.Get(57, "Exclude Topics:");


			Text = S.Get(83, "Remap Community Topics");

			mExcludingLabel.Text = S.Get(122, "The following topics are excluded and will not be updated on the selected TorbeTra Pulse community.");
			mUpdatingLabel.Text = S.Get(121, "The following topics have updates that will be sent to the selected TorbeTra Pulse community.\r\n");

			mExcludedPathColumn.HeaderText = S.Get(134, "Path"); 
			mExcludedTitleColumn.HeaderText = S.Get(133, "Title"); 

			mUpdatingPathColumn.HeaderText = S.Get(132, "Path");
			mUpdatingTitleColumn.HeaderText = S.Get(131, "Title");
			mUpdatingChangeColumn.HeaderText = S.Get(130, "Change");
			 
			mRemovingPathColumn.HeaderText = S.Get(129, "Path");
			mRemovingTitleColumn.HeaderText = S.Get(128, "Title");
 

			mAddingPathColumn.HeaderText = S.Get(127, "Path");
			mAddingTitleColumn.HeaderText = S.Get(126, "Title");
			 
		}

		void ShowTopics(DataGridView view, List<SyncAction> actionList)
		{
			// The query is lazy, so each Count, Contains and foreach below filters SyncTopics
			// again. The Update tab passes both SyncTitle and SyncTopic.
			IEnumerable<LiveHelpSyncTopic> models = SyncTopics.Where(a => actionList.Contains(a.Action));

			// The rows are redrawn unless they already hold exactly these topics, so a change that
			// keeps the count equal (for example swapping one topic for another) is shown too.
			if (models.Count() == view.Rows.Count && view.Rows.Cast<DataGridViewRow>().All(r => models.Contains(r.Tag as LiveHelpSyncTopic))) {
				return; // No difference. No redrawing is necessary
			}

			view.SuspendLayout();
			view.Rows.Clear();
			var rows = new List<DataGridViewRow>();
			foreach (var model in models) {

                DataGridViewRow row = new DataGridViewRow();
				row.CreateCells(view);
				row.Tag = model;

				// Values must follow the cloned column order: Change, Title, Path on the Update
				// tab, and Title, Path elsewhere. Link fills the Path column.
				if (actionList.Contains(SyncAction.SyncTopic) || actionList.Contains(SyncAction.SyncTitle)) {
					string changeStatus = null;
					if (model.Action == SyncAction.SyncTitle) {
						changeStatus = S.Get(47, "Title");
					} else {
						changeStatus = S.Get(59, "Reassigned Link");
					}

					row.SetValues(new object[] {
						changeStatus,
						model.Title,
						model.Link
					});
				} else {
					row.SetValues(new object[] {
						model.Title,
						model.Link
					});
				}
				
				rows.Add(row);
			}

            view.Rows.AddRange(rows.ToArray());
            view.ResumeLayout();
		}

		/// <summary>
		/// With forceIndexChange and no new topics, it moves to a tab that has content. For
		/// example, 0 new, 0 removed and 3 updated selects Update, while 0 new and 2 removed
		/// selects Remove whatever the update count is.
		/// </summary>
		void ShowViewCounts(bool forceIndexChange = false)
		{
			IEnumerable<LiveHelpSyncTopic> addingTopics = SyncTopics.Where(a => a.Action == SyncAction.AddTopic);
			IEnumerable<LiveHelpSyncTopic> removingTopics = SyncTopics.Where(a => a.Action == SyncAction.DeleteTopic);
			IEnumerable<LiveHelpSyncTopic> updatingTopics = SyncTopics.Where(a => (a.Action == SyncAction.SyncTitle || a.Action == SyncAction.SyncTopic));
			IEnumerable<LiveHelpSyncTopic> excludedTopics = SyncTopics.Where(a => a.Action == SyncAction.None);

			int adding = addingTopics.Count();
			int removing = removingTopics.Count();
			int updating = updatingTopics.Count();
			int excluding = excludedTopics.Count();

			// The "(0)" text built here is what OnEditReassignLinkCommand checks to tell whether a
			// list is empty.
			mAddingPage.Text = string.Format("{0} ({1})", S.Get(54, "New Topics:"), adding);
			mRemovingPage.Text = string.Format("{0} ({1})", S.Get(55, "Remove Topics:"), removing);
			mUpdatingPage.Text = string.Format("{0} ({1})", S.Get(56, "Update Topics:"), updating);
			mExcludedPage.Text = string.Format("{0} ({1})", S.Get(57, "Exclude Topics:"), excluding);

			if (forceIndexChange && adding == 0)
			{
				if (removing == 0 && updating != 0)
				{
					mTabControl.SelectedTab = mUpdatingPage;
					ShowCurrentView();
				}
				else if (removing != 0)
				{
					mTabControl.SelectedTab = mRemovingPage;
					ShowCurrentView();
				}
			}
		}

		/// <summary>
		/// Maps the selected tab to its grid and the actions it lists.
		/// </summary>
		void ShowCurrentView()
		{
			List<SyncAction> actions = new List<SyncAction>();
			DataGridView grid = null;
			if (mTabControl.SelectedTab == mAddingPage)
			{
				grid = mAddingGrid;
				actions.Add(SyncAction.AddTopic);
			}
			else  if (mTabControl.SelectedTab == mRemovingPage)
	        {
				grid = mRemovingGrid;
				actions.Add(SyncAction.DeleteTopic);
			}
			else if (mTabControl.SelectedTab == mUpdatingPage)
			{
				grid = mUpdatingGrid;
				actions.Add(SyncAction.SyncTitle);
				actions.Add(SyncAction.SyncTopic);
			}
			else if (mTabControl.SelectedTab == mExcludedPage)
			{
				grid = mExcludedGrid;
				actions.Add(SyncAction.None);
			}

			ShowTopics(grid, actions);
		}

		/// <summary>
		/// Copies the holder's columns by cloning them, so headers and order match what ShowTopics
		/// writes.
		/// </summary>
		CustomDataGridView CreateDataGridView(DataGridView holder)
		{
			CustomDataGridView grid = new CustomDataGridView();
			grid.ReadOnly = true;
			grid.RowHeadersVisible = false;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToResizeRows = false;
			grid.AllowUserToResizeColumns = true;
			grid.AllowUserToOrderColumns = true;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.MultiSelect = false;
			grid.ColumnHeadersVisible = true;
			grid.RenewContextMenu += CreateContextMenu;
			
			foreach (DataGridViewColumn column in holder.Columns)
			{
				grid.Columns.Add((DataGridViewColumn)column.Clone());
			}

			return grid;
		}

		private void CreateContextMenu(object sender, EventArgs e)
		{
			CustomDataGridView grid = sender as CustomDataGridView;
			if (grid == null)
			{
				return;
			}

			// A fresh strip is built on each request so the relink command is bound to this dialog
			// every time; the previous one is released.
			grid.ContextMenuStrip?.Dispose();
			grid.ContextMenuStrip = CreateGridContextMenuStrip();
		}

		ContextMenuStrip CreateGridContextMenuStrip()
		{
			ContextMenuStrip strip = Command.NewContextMenuStrip(this);
			new EditReassignLinkCommand().AddTo(this, strip);
			return strip;
		}

		void mTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			ShowCurrentView();
			ShowViewCounts();
		}

		/// <summary>
		/// Undoes a pairing: the remembered community entry goes back into SyncTopics with its
		/// action unchanged, and the topic becomes a new topic again.
		/// </summary>
		void ResetSyncTopic(LiveHelpSyncTopic topic)
		{
			SyncTopics.Add(topic.OriginalTopic);
			topic.OriginalTopic = null;
			topic.Action = SyncAction.AddTopic;
		}

		/// <summary>
		/// Pairs the topic with a community entry and takes that entry out of SyncTopics, so it no
		/// longer appears on any tab. If the entry is already absent, List.Remove changes nothing.
		/// </summary>
		void SetSyncTopic(LiveHelpSyncTopic topic, LiveHelpSyncTopic communityLink)
		{
			topic.Action = SyncAction.SyncTopic;
			topic.OriginalTopic = communityLink;
			SyncTopics.Remove(communityLink);
		}

		/// <summary>
		/// The reassign command's result is returned without consulting the base handler.
		/// </summary>
		public override bool OnCommand(CommandContext cc)
		{
			if (cc.Command is EditReassignLinkCommand)
			{
				return OnEditReassignLinkCommand(cc);
			}

			return base.OnCommand(cc);
		}

		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);

			// In preview mode the designer holders stay in place and no topics are loaded.
			if (PreviewMode)
			{
				return;
			}

			mAddingGrid = CreateDataGridView(mAddingGridHolder);
			mRemovingGrid = CreateDataGridView(mRemovingGridHolder);
			mUpdatingGrid = CreateDataGridView(mUpdatingGridHolder);

			ReplaceControl(mAddingGridHolder, mAddingGrid);
			ReplaceControl(mRemovingGridHolder, mRemovingGrid);
			ReplaceControl(mUpdatingGridHolder, mUpdatingGrid);

			ShowCurrentView();
			// Passing true lets the first fill jump to a tab with content when there are no new
			// topics.
			ShowViewCounts(true);
		}

		bool OnEditReassignLinkCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				 
				// In the update pass, a new topic can be relinked only while the Remove tab lists
				// at least one topic, and a removed topic only while the New tab lists one.
				if (mTabControl.SelectedTab == mAddingPage && !mRemovingPage.Text.Contains("(0)"))
				{
					cc.Enabled = (mAddingGrid.SelectedRows.Count == 1);
				}
				else if (mTabControl.SelectedTab == mRemovingPage && !mAddingPage.Text.Contains("(0)"))
				{
					cc.Enabled = (mRemovingGrid.SelectedRows.Count == 1);
				}
				else if (mTabControl.SelectedTab == mUpdatingPage)
				{
					// Rows whose change is only a title cannot be relinked.
					cc.Enabled = (mUpdatingGrid.SelectedRows.Count == 1 && ((LiveHelpSyncTopic)mUpdatingGrid.SelectedRows[0].Tag).Action != SyncAction.SyncTitle && !mRemovingPage.Text.Contains("(0)"));
				}
				else
				{
					cc.Enabled = false;
				}

				return true;
			}

			LiveHelpSyncTopic topic = null;

			CustomDataGridView view = null;
			if (mTabControl.SelectedTab == mAddingPage)
			{
				view = mAddingGrid;
			}
			else if (mTabControl.SelectedTab == mRemovingPage)
			{
				view = mRemovingGrid;
			}
			else if (mTabControl.SelectedTab == mUpdatingPage)
			{
				view = mUpdatingGrid;
			}

			if (view == null)
			{
				return true;
			}

			// The update pass enabled the command only with exactly one selected row, so index 0
			// exists.
			topic = view.SelectedRows[0].Tag as LiveHelpSyncTopic;
			if (topic == null) {
				return true;
			}

			// The sub-dialog is asked for the other side of the pair. A removed community topic
			// needs a new TOC topic, and a new or relinked TOC topic needs a community topic.
			SyncAction actionType = topic.Action;
			if (topic.Action == SyncAction.DeleteTopic)
			{
				actionType = SyncAction.AddTopic;
			}
			else if (topic.Action == SyncAction.AddTopic || topic.Action == SyncAction.SyncTopic)
			{
				actionType = SyncAction.DeleteTopic;
			}
			
			LiveHelpSyncTopic resultTopic = null;
			LiveHelpSyncTopic resultCommunity = null;
			using (var dlog = new LiveHelpReassignLinkDialog())
			{
				dlog.DialogSelectMode = actionType;
				dlog.SyncTopics = SyncTopics;

				if (topic.Action == SyncAction.AddTopic)
				{
					dlog.TocTopic = topic;
				}
				else if (topic.Action == SyncAction.DeleteTopic)
				{
					dlog.CommunityTopic = topic;
				}
				else
				{
					dlog.TocTopic = topic;
					dlog.CommunityTopic = topic.OriginalTopic;
				}
				
				// Cancelling leaves SyncTopics and every action untouched.
				if (dlog.Run(this) != DialogResult.OK)
				{
					return true;
				}
				
				resultTopic = dlog.TocTopic; 
				resultCommunity = dlog.CommunityTopic;
			}

			if (topic.Action == SyncAction.AddTopic)
			{
				SetSyncTopic(topic, resultCommunity);
			}
			else if (topic.Action == SyncAction.DeleteTopic)
			{
				SetSyncTopic(resultTopic, topic);
			}
			else
			{
				// When the link moves to a different community topic, the old one is returned to
				// the list before the new pairing. When the same one is chosen again, SetSyncTopic
				// just restores the pairing.
				if (topic.OriginalTopic != null && topic.OriginalTopic != resultCommunity)
				{
					ResetSyncTopic(topic);
				}

				SetSyncTopic(topic, resultCommunity);
			}
			
			// Redraws and recounts, which may also switch tabs when the New list has become empty.
			ShowCurrentView();
			ShowViewCounts(true);
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The holder grids only act as column templates and are replaced in OnDialogInit;
		/// mExcludedGrid is shown as built here.
		/// </summary>
		void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LiveHelpSyncDialog));
			mOK = new Button();
			mCancel = new Button();
			mTabControl = new TabControl();
			mAddingPage = new TabPage();
			mAddingLabel = new Label();
			mAddingGridHolder = new DataGridViewEx();
			mAddingTitleColumn = new DataGridViewTextBoxColumnEx();
			mAddingPathColumn = new DataGridViewTextBoxColumnEx();
			mRemovingPage = new TabPage();
			mRemovingLabel = new Label();
			mRemovingGridHolder = new DataGridViewEx();
			mRemovingTitleColumn = new DataGridViewTextBoxColumnEx();
			mRemovingPathColumn = new DataGridViewTextBoxColumnEx();
			mUpdatingPage = new TabPage();
			mUpdatingLabel = new Label();
			mUpdatingGridHolder = new DataGridViewEx();
			mUpdatingChangeColumn = new DataGridViewTextBoxColumnEx();
			mUpdatingTitleColumn = new DataGridViewTextBoxColumnEx();
			mUpdatingPathColumn = new DataGridViewTextBoxColumnEx();
			mExcludedPage = new TabPage();
			mExcludingLabel = new Label();
			mExcludedGrid = new DataGridViewEx();
			mExcludedTitleColumn = new DataGridViewTextBoxColumnEx();
			mExcludedPathColumn = new DataGridViewTextBoxColumnEx();
			mTabControl.SuspendLayout();
			mAddingPage.SuspendLayout();
			((ISupportInitialize)mAddingGridHolder).BeginInit();
			mRemovingPage.SuspendLayout();
			((ISupportInitialize)mRemovingGridHolder).BeginInit();
			mUpdatingPage.SuspendLayout();
			((ISupportInitialize)mUpdatingGridHolder).BeginInit();
			mExcludedPage.SuspendLayout();
			((ISupportInitialize)mExcludedGrid).BeginInit();
			SuspendLayout();
			// 
			// mOK
			// 
			mOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			mOK.DialogResult = DialogResult.OK;
			mOK.Location = new Point(495, 366);
			mOK.Name = "mOK";
			mOK.Size = new Size(81, 26);
			mOK.TabIndex = 0;
			mOK.Text = "OK";
			mOK.UseVisualStyleBackColor = true;
			// 
			// mCancel
			// 
			mCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			mCancel.DialogResult = DialogResult.Cancel;
			mCancel.Location = new Point(582, 366);
			mCancel.Name = "mCancel";
			mCancel.Size = new Size(81, 26);
			mCancel.TabIndex = 1;
			mCancel.Text = "Cancel";
			mCancel.UseVisualStyleBackColor = true;
			// 
			// mTabControl
			// 
			mTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			mTabControl.Controls.Add(mAddingPage);
			mTabControl.Controls.Add(mRemovingPage);
			mTabControl.Controls.Add(mUpdatingPage);
			mTabControl.Controls.Add(mExcludedPage);
			mTabControl.Location = new Point(12, 12);
			mTabControl.Name = "mTabControl";
			mTabControl.SelectedIndex = 0;
			mTabControl.Size = new Size(651, 342);
			mTabControl.TabIndex = 2;
			mTabControl.SelectedIndexChanged += mTabControl_SelectedIndexChanged;
			// 
			// mAddingPage
			// 
			mAddingPage.Controls.Add(mAddingLabel);
			mAddingPage.Controls.Add(mAddingGridHolder);
			mAddingPage.Location = new Point(4, 22);
			mAddingPage.Name = "mAddingPage";
			mAddingPage.Padding = new Padding(3);
			mAddingPage.Size = new Size(643, 316);
			mAddingPage.TabIndex = 0;
			mAddingPage.Text = "New Topics:";
			mAddingPage.UseVisualStyleBackColor = true;
			// 
			// mAddingLabel
			// 
			mAddingLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			mAddingLabel.Location = new Point(6, 11);
			mAddingLabel.Name = "mAddingLabel";
			mAddingLabel.Size = new Size(631, 78);
			mAddingLabel.TabIndex = 0;
			mAddingLabel.Text = resources.GetString("mAddingLabel.Text");
			// 
			// mAddingGridHolder
			// 
			mAddingGridHolder.AllowUserToAddRows = false;
			mAddingGridHolder.AllowUserToDeleteRows = false;
			mAddingGridHolder.AllowUserToResizeRows = false;
			mAddingGridHolder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			mAddingGridHolder.BackgroundColor = Color.White;
			mAddingGridHolder.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			mAddingGridHolder.Columns.AddRange(new DataGridViewColumn[] {
				mAddingTitleColumn,
				mAddingPathColumn
			});
			mAddingGridHolder.Location = new Point(6, 92);
			mAddingGridHolder.MultiSelect = false;
			mAddingGridHolder.Name = "mAddingGridHolder";
			mAddingGridHolder.ReadOnly = true;
			mAddingGridHolder.RowHeadersVisible = false;
			mAddingGridHolder.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			mAddingGridHolder.Size = new Size(631, 214);
			mAddingGridHolder.TabIndex = 1;
			// 
			// mAddingTitleColumn
			// 
			mAddingTitleColumn.HeaderText = "Title";
			mAddingTitleColumn.Name = "mAddingTitleColumn";
			mAddingTitleColumn.ReadOnly = true;
			// 
			// mAddingPathColumn
			// 
			mAddingPathColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			mAddingPathColumn.HeaderText = "Path";
			mAddingPathColumn.Name = "mAddingPathColumn";
			mAddingPathColumn.ReadOnly = true;
			// 
			// mRemovingPage
			// 
			mRemovingPage.Controls.Add(mRemovingLabel);
			mRemovingPage.Controls.Add(mRemovingGridHolder);
			mRemovingPage.Location = new Point(4, 22);
			mRemovingPage.Name = "mRemovingPage";
			mRemovingPage.Padding = new Padding(3);
			mRemovingPage.Size = new Size(643, 316);
			mRemovingPage.TabIndex = 1;
			mRemovingPage.Text = "Remove Topics:";
			mRemovingPage.UseVisualStyleBackColor = true;
			// 
			// mRemovingLabel
			// 
			mRemovingLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			mRemovingLabel.Location = new Point(6, 11);
			mRemovingLabel.Name = "mRemovingLabel";
			mRemovingLabel.Size = new Size(631, 78);
			mRemovingLabel.TabIndex = 0;
			mRemovingLabel.Text = resources.GetString("mRemovingLabel.Text");
			// 
			// mRemovingGridHolder
			// 
			mRemovingGridHolder.AllowUserToAddRows = false;
			mRemovingGridHolder.AllowUserToDeleteRows = false;
			mRemovingGridHolder.AllowUserToResizeRows = false;
			mRemovingGridHolder.BackgroundColor = Color.White;
			mRemovingGridHolder.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			mRemovingGridHolder.Columns.AddRange(new DataGridViewColumn[] {
				mRemovingTitleColumn,
				mRemovingPathColumn
			});
			mRemovingGridHolder.Location = new Point(6, 92);
			mRemovingGridHolder.MultiSelect = false;
			mRemovingGridHolder.Name = "mRemovingGridHolder";
			mRemovingGridHolder.ReadOnly = true;
			mRemovingGridHolder.RowHeadersVisible = false;
			mRemovingGridHolder.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			mRemovingGridHolder.Size = new Size(631, 214);
			mRemovingGridHolder.TabIndex = 1;
			// 
			// mRemovingTitleColumn
			// 
			mRemovingTitleColumn.HeaderText = "Title";
			mRemovingTitleColumn.Name = "mRemovingTitleColumn";
			mRemovingTitleColumn.ReadOnly = true;
			// 
			// mRemovingPathColumn
			// 
			mRemovingPathColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			mRemovingPathColumn.HeaderText = "Path";
			mRemovingPathColumn.Name = "mRemovingPathColumn";
			mRemovingPathColumn.ReadOnly = true;
			// 
			// mUpdatingPage
			// 
			mUpdatingPage.Controls.Add(mUpdatingLabel);
			mUpdatingPage.Controls.Add(mUpdatingGridHolder);
			mUpdatingPage.Location = new Point(4, 22);
			mUpdatingPage.Name = "mUpdatingPage";
			mUpdatingPage.Size = new Size(643, 316);
			mUpdatingPage.TabIndex = 2;
			mUpdatingPage.Text = "Update Topics:";
			mUpdatingPage.UseVisualStyleBackColor = true;
			// 
			// mUpdatingLabel
			// 
			mUpdatingLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			mUpdatingLabel.Location = new Point(6, 11);
			mUpdatingLabel.Name = "mUpdatingLabel";
			mUpdatingLabel.Size = new Size(631, 78);
			mUpdatingLabel.TabIndex = 3;
			mUpdatingLabel.Text = "The following topics have updates that will be sent to the selected TorbeTra Pulse community.\r\n";
			// 
			// mUpdatingGridHolder
			// 
			mUpdatingGridHolder.AllowUserToAddRows = false;
			mUpdatingGridHolder.AllowUserToDeleteRows = false;
			mUpdatingGridHolder.AllowUserToResizeRows = false;
			mUpdatingGridHolder.BackgroundColor = Color.White;
			mUpdatingGridHolder.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			mUpdatingGridHolder.Columns.AddRange(new DataGridViewColumn[] {
				mUpdatingChangeColumn,
				mUpdatingTitleColumn,
				mUpdatingPathColumn
			});
			mUpdatingGridHolder.Location = new Point(6, 92);
			mUpdatingGridHolder.MultiSelect = false;
			mUpdatingGridHolder.Name = "mUpdatingGridHolder";
			mUpdatingGridHolder.ReadOnly = true;
			mUpdatingGridHolder.RowHeadersVisible = false;
			mUpdatingGridHolder.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			mUpdatingGridHolder.Size = new Size(631, 214);
			mUpdatingGridHolder.TabIndex = 2;
			// 
			// mUpdatingChangeColumn
			// 
			mUpdatingChangeColumn.HeaderText = "Change";
			mUpdatingChangeColumn.Name = "mUpdatingChangeColumn";
			mUpdatingChangeColumn.ReadOnly = true;
			// 
			// mUpdatingTitleColumn
			// 
			mUpdatingTitleColumn.HeaderText = "Title";
			mUpdatingTitleColumn.Name = "mUpdatingTitleColumn";
			mUpdatingTitleColumn.ReadOnly = true;
			// 
			// mUpdatingPathColumn
			// 
			mUpdatingPathColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			mUpdatingPathColumn.HeaderText = "Path";
			mUpdatingPathColumn.Name = "mUpdatingPathColumn";
			mUpdatingPathColumn.ReadOnly = true;
			// 
			// mExcludedPage
			// 
			mExcludedPage.Controls.Add(mExcludingLabel);
			mExcludedPage.Controls.Add(mExcludedGrid);
			mExcludedPage.Location = new Point(4, 22);
			mExcludedPage.Name = "mExcludedPage";
			mExcludedPage.Size = new Size(643, 316);
			mExcludedPage.TabIndex = 3;
			mExcludedPage.Text = "Exclude Topics:";
			mExcludedPage.UseVisualStyleBackColor = true;
			// 
			// mExcludingLabel
			// 
			mExcludingLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			mExcludingLabel.Location = new Point(6, 11);
			mExcludingLabel.Name = "mExcludingLabel";
			mExcludingLabel.Size = new Size(631, 78);
			mExcludingLabel.TabIndex = 2;
			mExcludingLabel.Text = "The following topics are excluded and will not be updated on the selected TorbeTra Pulse community.";
			// 
			// mExcludedGrid
			// 
			mExcludedGrid.AllowUserToAddRows = false;
			mExcludedGrid.AllowUserToDeleteRows = false;
			mExcludedGrid.AllowUserToResizeRows = false;
			mExcludedGrid.BackgroundColor = Color.White;
			mExcludedGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			mExcludedGrid.Columns.AddRange(new DataGridViewColumn[] {
				mExcludedTitleColumn,
				mExcludedPathColumn
			});
			mExcludedGrid.Location = new Point(6, 92);
			mExcludedGrid.MultiSelect = false;
			mExcludedGrid.Name = "mExcludedGrid";
			mExcludedGrid.ReadOnly = true;
			mExcludedGrid.RowHeadersVisible = false;
			mExcludedGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			mExcludedGrid.Size = new Size(631, 214);
			mExcludedGrid.TabIndex = 1;
			// 
			// mExcludedTitleColumn
			// 
			mExcludedTitleColumn.HeaderText = "Title";
			mExcludedTitleColumn.Name = "mExcludedTitleColumn";
			mExcludedTitleColumn.ReadOnly = true;
			// 
			// mExcludedPathColumn
			// 
			mExcludedPathColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			mExcludedPathColumn.HeaderText = "Path";
			mExcludedPathColumn.Name = "mExcludedPathColumn";
			mExcludedPathColumn.ReadOnly = true;
			// 
			// LiveHelpSyncDialog
			// 
			AcceptButton = mOK;
			AutoScaleMode = AutoScaleMode.Inherit;
			CancelButton = mCancel;
			ClientSize = new Size(675, 402);
			Controls.Add(mTabControl);
			Controls.Add(mCancel);
			Controls.Add(mOK);
			MinimumSize = new Size(651, 440);
			Name = "LiveHelpSyncDialog";
			Text = "Remap Community Topics";
			mTabControl.ResumeLayout(false);
			mAddingPage.ResumeLayout(false);
			((ISupportInitialize)mAddingGridHolder).EndInit();
			mRemovingPage.ResumeLayout(false);
			((ISupportInitialize)mRemovingGridHolder).EndInit();
			mUpdatingPage.ResumeLayout(false);
			((ISupportInitialize)mUpdatingGridHolder).EndInit();
			mExcludedPage.ResumeLayout(false);
			((ISupportInitialize)mExcludedGrid).EndInit();
			ResumeLayout(false);
		}
	}
}
