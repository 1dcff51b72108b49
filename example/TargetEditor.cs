// The host's part: a target editor window holding a target file and its TOC. It opens the
// analytics page in a root dialog and, on OK, writes the page's attributes back to the target.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.LiveHelpFlareIntegrationKit;

namespace Example
{
    public class TargetEditor : PropertiesEditor, ICommunityProvider, IOutputAnalyticsTargetProvider
    {
        /// <summary>
        /// A bag key for a target attribute is this prefix plus the attribute name. Only prefixed
        /// keys are written back, so entries such as "projectname" never reach the file.
        /// </summary>
        const string smAttributePrefix = "attribute_";
        readonly string mTargetFile;
        readonly string mTocFile;

        public TargetEditor(string targetFile, string tocFile)
        {
            mTargetFile = targetFile;
            mTocFile = tocFile;
            Document = new XmlDocument();
            // Load throws when the target file is missing or is not well-formed XML, so the window
            // is never created then.
            Document.Load(targetFile);
            Text = "Target - " + Path.GetFileName(targetFile);
            ClientSize = new Size(360, 60);
            Button open = new Button { Text = "Analytics...", Bounds = new Rectangle(12, 12, 120, 28) };
            open.Click += (s, e) => EditAnalytics();
            Controls.Add(open);
        }

        /// <summary>
        /// GetAttribute gives an empty string for a missing attribute, so a target without Type is
        /// neither a CHM nor a WebHelp target.
        /// </summary>
        string TargetType => Document.DocumentElement.GetAttribute("Type");
        public bool IsCHMTarget => TargetType == "HtmlHelp";
        public bool IsWebHelpTarget => TargetType == "WebHelp";

        public XmlDocument GetCommunityToc()
        {
            XmlDocument toc = new XmlDocument();
            // The TOC is read from disk on every call and not kept, so changes made to the file
            // while the editor is open are seen.
            toc.Load(mTocFile);
            return toc;
        }

        /// <summary>The root dialog with the analytics page; its PropertyBag holds the target's attributes.</summary>
        public Dialog CreateAnalyticsDialog(out LiveHelpTargetDialogPage page)
        {
            Dialog root = new Dialog { Text = "Target Properties", ClientSize = new Size(600, 1000) };
            Panel content = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button cancel = new Button { Name = "mCancel", Text = SharedStrings.DialogCancel, DialogResult = DialogResult.Cancel };
            Button ok = new Button { Name = "mOK", Text = SharedStrings.DialogOK, DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            root.Controls.Add(content);
            root.Controls.Add(buttons);
            root.AcceptButton = ok;
            root.CancelButton = cancel;
            // The project name is the target's file name without its extension, e.g. "Sample" for
            // Sample.target.
            root.PropertyBag["projectname"] = Path.GetFileNameWithoutExtension(mTargetFile);
            foreach (XmlAttribute attribute in Document.DocumentElement.Attributes)
            {
                // Each root attribute becomes one bag entry, e.g. Type="WebHelp" gives
                // attribute_Type = "WebHelp".
                root.PropertyBag[smAttributePrefix + attribute.Name] = attribute.Value;
            }
            page = new LiveHelpTargetDialogPage();
            root.AddPage(page, content);
            return root;
        }

        public DialogResult EditAnalytics()
        {
            // The using block disposes the dialog and its page once Run returns, whatever the
            // result.
            using (Dialog root = CreateAnalyticsDialog(out LiveHelpTargetDialogPage page))
            {
                DialogResult result = root.Run(this);
                if (result == DialogResult.OK)
                {
                    // Keys are matched by prefix only. A prefixed key the page adds creates a new
                    // attribute, and a key it removes leaves that attribute in the file.
                    foreach (string key in root.PropertyBag.Keys.Where(k => k.StartsWith(smAttributePrefix)))
                    {
                        // Cutting off the ten-character prefix gives the attribute name, e.g.
                        // attribute_Type becomes Type.
                        Document.DocumentElement.SetAttribute(key.Substring(smAttributePrefix.Length), root.PropertyBag[key]);
                    }
                    // The file is saved only on OK. Cancel leaves both the file and the loaded
                    // Document unchanged.
                    Document.Save(mTargetFile);
                    foreach (XmlAttribute attribute in Document.DocumentElement.Attributes)
                    {
                        Console.WriteLine(attribute.Name + "=" + attribute.Value);
                    }
                }
                return result;
            }
        }
    }
}
