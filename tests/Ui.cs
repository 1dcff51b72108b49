// Test helpers: every test body runs on one UI thread; a script of steps is played from a timer
// while a modal dialog runs; messages of UA are collected instead of shown.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Example;
using TELTATRO.AppKit;
using TELTATRO.LiveHelpFlareIntegrationKit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LiveHelp.Tests
{
    public static class Ui
    {
        static readonly BlockingCollection<Action> smQueue = new BlockingCollection<Action>();
        public static readonly List<string> Messages = new List<string>();
        public static bool Answer = true;

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action action in smQueue.GetConsumingEnumerable()) { action(); } });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            UA.Handler = message => { lock (Messages) { Messages.Add(message); } return Answer; };
        }

        /// <summary>Runs body on the UI thread and rethrows what it threw.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                smQueue.Add(() =>
                {
                    lock (Messages) { Messages.Clear(); }
                    Answer = true;
                    try { body(); } catch (Exception ex) { error = ex; }
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                    {
                        form.Dispose();
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new Exception(error.Message + " | messages: " + string.Join(" / ", Messages), error);
            }
        }

        /// <summary>
        /// Plays steps from a timer, one a tick; each step is retried until it returns true. A step
        /// that opens a modal dialog blocks, and the next steps go on from the dialog's own loop.
        /// After 30 s every open form is closed.
        /// </summary>
        public static void Play(params Func<bool>[] steps)
        {
            int index = 0;
            DateTime deadline = DateTime.Now.AddSeconds(30);
            void Next()
            {
                // A fresh timer for each tick: a timer whose handler is blocked in a modal loop does not tick again.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
                timer.Tick += (s, e) =>
                {
                    timer.Dispose();
                    if (index >= steps.Length)
                    {
                        return;
                    }
                    if (DateTime.Now > deadline)
                    {
                        lock (Messages) { Messages.Add("TIMEOUT at step " + index + " with " + string.Join(", ", System.Windows.Forms.Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name))); }
                        foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Reverse().ToList())
                        {
                            form.Close();
                        }
                        return;
                    }
                    Next();
                    int current = index++;
                    if (!steps[current]() && index == current + 1)
                    {
                        index = current;
                    }
                };
                timer.Start();
            }
            Next();
        }

        /// <summary>A step that closes form once no modal dialog of its own runs (Mono ignores closing a form that a modal child disabled).</summary>
        public static Func<bool> CloseWhenIdle(Form form) => () =>
        {
            if (!form.Enabled || Top<ThreadProgressDialog>() != null)
            {
                return false;
            }
            form.Close();
            return true;
        };

        public static T Top<T>() where T : Form => System.Windows.Forms.Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);

        public static T Get<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        public static void Click(Control parent, string name) => Get<Button>(parent, name).PerformClick();

        public static bool Said(string text) { lock (Messages) { return Messages.Any(m => m.Contains(text)); } }

        /// <summary>Selects the provider as the user does.</summary>
        public static void Choose(Dialog page, ComboBox combo, Func<DialogItem, bool> which)
        {
            combo.SelectedItem = combo.Items.Cast<DialogItem>().First(which);
            page.RunOperation(combo);
        }

        public static void ChooseProvider(LiveHelpTargetDialogPage page, LiveHelpServerType type) =>
            Choose(page, Get<ComboBox>(page, "sync_attribute_LiveHelpType"), i => (LiveHelpServerType)i.Value == type);

        public static string TargetFile;

        /// <summary>A fresh Pulse/Feedback server stand-in on a free port, seeded from its data file.</summary>
        public static PulseServer.PulseServer Server(out string root)
        {
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            PulseServer.PulseServer server = new PulseServer.PulseServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));
            server.Start();
            root = "http://127.0.0.1:" + port;
            return server;
        }

        /// <summary>A target editor over copies of the example's files, with the given target attributes.</summary>
        public static TargetEditor Editor(string attributes = "Type=\"HTML5\"")
        {
            string folder = Path.Combine(Path.GetTempPath(), "livehelp-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string target = TargetFile = Path.Combine(folder, "Project.target");
            File.WriteAllText(target, "<Target " + attributes + " />");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.toc"), Path.Combine(folder, "Project.toc"));
            Program.RegisterCloud();
            TargetEditor editor = new TargetEditor(target, Path.Combine(folder, "Project.toc"));
            TELTATRO.AppKit.Application.Shared.PrimaryEditor = editor;
            return editor;
        }
    }
}
