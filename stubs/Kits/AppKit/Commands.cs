// Stand-in for AppKit's command routing: commands shown in context menus and sent to a dialog's
// OnCommand, once to update (InUpdate) and once to run.
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    public class Command
    {
        public virtual string Text => GetType().Name;

        public static ContextMenuStrip NewContextMenuStrip(Dialog owner)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            strip.Opening += (s, e) =>
            {
                foreach (ToolStripItem item in strip.Items)
                {
                    if (item.Tag is Command command)
                    {
                        CommandContext cc = new CommandContext(command) { InUpdate = true };
                        item.Enabled = owner.OnCommand(cc) && cc.Enabled;
                    }
                }
            };
            return strip;
        }

        public void AddTo(Dialog owner, ContextMenuStrip strip)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Text) { Tag = this };
            item.Click += (s, e) => owner.OnCommand(new CommandContext(this));
            strip.Items.Add(item);
        }
    }

    public class ViewRefreshCommand : Command
    {
        public override string Text => "Refresh";
    }

    public class CommandContext
    {
        public CommandContext(Command command)
        {
            Command = command;
        }

        public Command Command { get; }
        public bool InUpdate { get; set; }
        public bool Enabled { get; set; }
    }
}
