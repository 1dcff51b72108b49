// Stand-ins for AppKit's grid controls, background worker, editors and application object.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace TELTATRO.AppKit
{
    public class DataGridViewEx : DataGridView
    {
    }

    public class DataGridViewTextBoxColumnEx : DataGridViewTextBoxColumn
    {
        public int DeviceIndependentWidth
        {
            get => Width;
            set => Width = DpiScaleHelper.GetScaledIntX(value);
        }
    }

    /// <summary>Raises RenewContextMenu on a right click, after selecting the row under the mouse.</summary>
    public class CustomDataGridView : DataGridViewEx
    {
        public event EventHandler RenewContextMenu;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                HitTestInfo hit = HitTest(e.X, e.Y);
                if (hit.RowIndex >= 0)
                {
                    ClearSelection();
                    Rows[hit.RowIndex].Selected = true;
                }
                RenewContextMenu?.Invoke(this, EventArgs.Empty);
            }
            base.OnMouseDown(e);
        }
    }

    public class CustomBackgroundWorker : BackgroundWorker
    {
        public CustomBackgroundWorker()
        {
            WorkerSupportsCancellation = true;
        }
    }

    public class Editor : Form
    {
    }

    public class PropertiesEditor : Editor
    {
        public XmlDocument Document { get; set; }
    }

    public class Application
    {
        public static Application Shared { get; } = new Application();
        public Editor PrimaryEditor { get; set; }
    }
}
