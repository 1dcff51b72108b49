// Stand-in for the host's AppKit dialog framework: the Dialog base class that the kit's pages and
// dialogs rest on, with its lifecycle, event dispatch, attribute syncing and item workers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    public class Dialog : Form
    {
        const string smSyncPrefix = "sync_attribute_";

        readonly List<Dialog> mPages = new List<Dialog>();
        readonly Dictionary<Control, CustomBackgroundWorker> mItemWorkers = new Dictionary<Control, CustomBackgroundWorker>();
        Dialog mRoot;
        IWin32Window mCaller;
        bool mInitialized;

        public Dialog()
        {
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterScreen;
            // Mono's sans font is taller than the one the designers sized for; at 7 pt the 13 to
            // 20 pixel labels and buttons of the kit show their text.
            Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7f);
        }

        public string HelpSystemCSHID { get; set; }
        public bool PreviewMode { get; set; }
        public int InSetControl { get; set; }
        public UA UA { get; } = new UA();
        public ExecContext ExecContext => ExecContext.Current;
        public Dialog RootDialog => mRoot ?? this;
        public PropertyBag PropertyBag { get; } = new PropertyBag();

        public DialogResult Run(IWin32Window owner)
        {
            mCaller = owner;
            return ShowDialog(owner);
        }

        /// <summary>Shows page inside this dialog's content area; its lifecycle follows this dialog.</summary>
        public void AddPage(Dialog page, Control container)
        {
            page.mRoot = this;
            page.TopLevel = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;
            container.Controls.Add(page);
            mPages.Add(page);
            page.Visible = true;
        }

        public Editor FindCallerEditor()
        {
            object caller = RootDialog.mCaller;
            while (caller != null)
            {
                if (caller is Editor editor)
                {
                    return editor;
                }
                caller = caller is Dialog dialog ? dialog.RootDialog.mCaller : (caller as Control)?.FindForm()?.Owner;
            }
            return null;
        }

        public virtual void InitLocalizedStrings() { }
        protected virtual void OnDialogInit(EventArgs e) { }
        protected virtual void OnDialogVisible(EventArgs e) { }
        protected virtual void OnDialogActivated(EventArgs e) { }
        protected virtual void OnUpdateUI(Control c) { mPages.ForEach(p => p.OnUpdateUI(c)); }
        protected virtual bool OnControlClicked(Control c) => false;
        protected virtual Task<bool> OnControlClickedAsync(Control c) => Task.FromResult(false);
        protected virtual void OnSelectedIndexChanged(Control c) { }
        protected virtual void OnTextEditingEnded(Control c) { }
        protected virtual void OnValueChanged(Control c) { }
        public virtual void OnFileSystemChangedOutside(FileSystemEventArgs e) { }

        protected virtual void OnValidateInput(CancelEventArgs e)
        {
            foreach (Dialog page in mPages)
            {
                page.OnValidateInput(e);
                if (e.Cancel)
                {
                    return;
                }
            }
        }

        protected virtual void OnAcceptInput(EventArgs e)
        {
            foreach (Dialog page in mPages)
            {
                page.OnAcceptInput(e);
            }
            SyncAttributes(false);
        }

        public virtual bool OnCommand(CommandContext cc) => mPages.Any(p => p.OnCommand(cc));

        protected virtual void OnItemWorkerCompleted(Control c, CustomBackgroundWorker w, RunWorkerCompletedEventArgs e) { }
        protected virtual void OnItemWorkerFailed(Control c, CustomBackgroundWorker w, RunWorkerCompletedEventArgs e) { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitDialog();
            System.Windows.Forms.Application.Idle += Application_Idle;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            foreach (Dialog page in mPages)
            {
                // Mono disables every other open form while a dialog is modal, pages included.
                page.Enabled = true;
            }
            foreach (Dialog dialog in new[] { this }.Concat(mPages))
            {
                dialog.OnDialogVisible(EventArgs.Empty);
                dialog.OnDialogActivated(EventArgs.Empty);
            }
            UpdateUI(null);
        }

        void InitDialog()
        {
            if (mInitialized)
            {
                return;
            }
            mInitialized = true;
            InitLocalizedStrings();
            OnDialogInit(EventArgs.Empty);
            HookControls(this);
            SyncAttributes(true);
            foreach (Dialog page in mPages)
            {
                page.InitDialog();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (DialogResult != DialogResult.OK || e.Cancel)
            {
                return;
            }
            CancelEventArgs validate = new CancelEventArgs();
            OnValidateInput(validate);
            if (validate.Cancel)
            {
                e.Cancel = true;
                DialogResult = DialogResult.None;
                return;
            }
            OnAcceptInput(EventArgs.Empty);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // A closed dialog gets no more worker results.
            foreach (Dialog dialog in new[] { this }.Concat(mPages))
            {
                dialog.mItemWorkers.Clear();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F5)
            {
                OnCommand(new CommandContext(new ViewRefreshCommand()));
                e.Handled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            System.Windows.Forms.Application.Idle -= Application_Idle;
            base.Dispose(disposing);
        }

        void Application_Idle(object sender, EventArgs e)
        {
            if (mRoot == null && Visible && !IsDisposed)
            {
                OnUpdateUI(null);
            }
        }

        void UpdateUI(Control c) => RootDialog.OnUpdateUI(c);

        void HookControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Dialog)
                {
                    continue;
                }
                if (c is FlowLayoutPanel flow && flow.AutoSize && flow.FlowDirection == FlowDirection.TopDown)
                {
                    // Mono wraps a growing top-down panel into columns instead of growing it.
                    flow.WrapContents = false;
                }
                if (c is GroupBox group && group.AutoSize && group.Controls.Count == 1 && group.Controls[0].AutoSize && group.Controls[0].Dock == DockStyle.Fill)
                {
                    // Mono sizes an auto-size group from the bounds of the child that fills it, so the
                    // group grows by its caption on every layout; it takes the child's preferred height.
                    Control content = group.Controls[0];
                    group.AutoSize = false;
                    content.Layout += (s, e) => group.Height = Math.Max(group.MinimumSize.Height, content.GetPreferredSize(new System.Drawing.Size(content.Width, 0)).Height + group.Height - content.Height);
                }
                if (c is ButtonBase && !(c is CheckBox) && !(c is RadioButton))
                {
                    c.Click += Control_Clicked;
                }
                else if (c is ComboBox combo)
                {
                    combo.SelectionChangeCommitted += (s, e) => Dispatch(combo, () => OnSelectedIndexChanged(combo));
                    combo.Leave += Control_TextEditingEnded;
                }
                else if (c is TextBoxBase)
                {
                    c.Leave += Control_TextEditingEnded;
                    c.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { Control_TextEditingEnded(s, e); } };
                }
                else if (c is CheckBox check)
                {
                    check.CheckedChanged += (s, e) => Dispatch(check, () => OnValueChanged(check));
                }
                else if (c is NumericUpDown number)
                {
                    number.ValueChanged += (s, e) => Dispatch(number, () => OnValueChanged(number));
                }
                HookControls(c);
            }
        }

        void Dispatch(Control c, Action action)
        {
            if (InSetControl > 0)
            {
                return;
            }
            action();
            UpdateUI(c);
        }

        async void Control_Clicked(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            if (InSetControl > 0)
            {
                return;
            }
            if (!OnControlClicked(c))
            {
                await OnControlClickedAsync(c);
            }
            UpdateUI(c);
        }

        public void Control_TextEditingEnded(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            Dispatch(c, () => OnTextEditingEnded(c));
        }

        /// <summary>Runs the control's operation once, as if the user had changed or clicked it.</summary>
        public void RunOperation(Control c)
        {
            if (c is ButtonBase && !(c is CheckBox))
            {
                Control_Clicked(c, EventArgs.Empty);
            }
            else if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDownList)
            {
                Dispatch(c, () => OnSelectedIndexChanged(c));
            }
            else if (c is CheckBox || c is NumericUpDown)
            {
                Dispatch(c, () => OnValueChanged(c));
            }
            else
            {
                Control_TextEditingEnded(c, EventArgs.Empty);
            }
        }

        void SyncAttributes(bool load)
        {
            InSetControl++;
            foreach (Control c in FindSyncControls(this))
            {
                string key = "attribute_" + c.Name.Substring(smSyncPrefix.Length);
                if (load)
                {
                    if (RootDialog.PropertyBag.TryGetValue(key, out string value))
                    {
                        SetControl(c, value);
                    }
                }
                else
                {
                    RootDialog.PropertyBag[key] = GetControlString(c);
                }
            }
            InSetControl--;
        }

        static IEnumerable<Control> FindSyncControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Dialog)
                {
                    continue;
                }
                if (c.Name != null && c.Name.StartsWith(smSyncPrefix))
                {
                    yield return c;
                }
                foreach (Control child in FindSyncControls(c))
                {
                    yield return child;
                }
            }
        }

        public object GetControl(Control c)
        {
            switch (c)
            {
                case ComboBox combo:
                    if (combo.SelectedItem is DialogItem item)
                    {
                        return item.Value;
                    }
                    return combo.DropDownStyle == ComboBoxStyle.DropDownList ? null : combo.Text;
                default:
                    return c.Text;
            }
        }

        public string GetControlString(Control c) => GetControl(c)?.ToString() ?? string.Empty;

        public void SetControl(Control c, object value)
        {
            InSetControl++;
            switch (c)
            {
                case ComboBox combo:
                    DialogItem match = combo.Items.OfType<DialogItem>().FirstOrDefault(i => Equals(i.Value, value) || i.Value?.ToString() == value?.ToString());
                    if (match != null)
                    {
                        combo.SelectedItem = match;
                    }
                    else if (combo.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        combo.SelectedIndex = -1;
                    }
                    else
                    {
                        combo.Text = value?.ToString() ?? string.Empty;
                    }
                    break;
                default:
                    c.Text = value?.ToString() ?? string.Empty;
                    break;
            }
            InSetControl--;
        }

        public void AddList(ComboBox list, object value, string label)
        {
            InSetControl++;
            list.Items.Add(new DialogItem(value, label));
            InSetControl--;
        }

        public void ClearList(ComboBox list)
        {
            InSetControl++;
            list.Items.Clear();
            InSetControl--;
        }

        public bool ValidateNonEmpty(Control c, string name)
        {
            if (GetControlString(c).Trim().Length != 0)
            {
                return true;
            }
            UA.ReportException(string.Format(SharedStrings.ValueRequired, name));
            ShowValidationError(c);
            return false;
        }

        public void ShowValidationError(Control c)
        {
            c.Focus();
            (c as TextBoxBase)?.SelectAll();
        }

        public void ReplaceControl(Control oldControl, Control newControl)
        {
            Control parent = oldControl.Parent;
            int index = parent.Controls.GetChildIndex(oldControl);
            newControl.Bounds = oldControl.Bounds;
            newControl.Anchor = oldControl.Anchor;
            newControl.Dock = oldControl.Dock;
            newControl.TabIndex = oldControl.TabIndex;
            parent.Controls.Remove(oldControl);
            parent.Controls.Add(newControl);
            parent.Controls.SetChildIndex(newControl, index);
        }

        /// <summary>Runs worker, showing text in label until it ends; then reports its end on the UI thread.</summary>
        public void StartItemWorker(Control label, CustomBackgroundWorker worker, bool showProgress, string text)
        {
            StopItemProgress(label);
            mItemWorkers[label] = worker;
            label.Text = text;
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (!mItemWorkers.TryGetValue(label, out CustomBackgroundWorker current) || current != worker)
                {
                    return;
                }
                mItemWorkers.Remove(label);
                label.Text = string.Empty;
                if (e.Error != null || e.Cancelled)
                {
                    OnItemWorkerFailed(label, worker, e);
                }
                else
                {
                    OnItemWorkerCompleted(label, worker, e);
                }
                UpdateUI(label);
            };
            worker.RunWorkerAsync();
        }

        public void StopItemProgress(Control label)
        {
            if (mItemWorkers.TryGetValue(label, out CustomBackgroundWorker worker))
            {
                mItemWorkers.Remove(label);
                worker.CancelAsync();
                label.Text = string.Empty;
            }
        }
    }

    public class PropertyBag : Dictionary<string, string>
    {
        public string GetString(string key) => TryGetValue(key, out string value) ? value : null;
    }

    public class DialogItem
    {
        public DialogItem(object value, string label)
        {
            Value = value;
            Label = label;
        }

        public object Value { get; }
        public string Label { get; }
        public override string ToString() => Label;
    }
}
