// The start: the target editor of the host with the analytics page, or, with "topiclog", the
// topic-log example.
using System;
using System.IO;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.StandIn;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Only exactly three arguments beginning with "topiclog" run the topic log. With any
            // other count, "topiclog" is taken as the target file path instead.
            if (args.Length == 3 && args[0] == "topiclog")
            {
                return TopicLog.Run(args[1], args[2]);
            }

            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // With no arguments the editor opens Sample.target and Sample.toc beside the
            // executable. One argument replaces only the target file.
            string target = args.Length > 0 ? args[0] : Path.Combine(folder, "Sample.target");
            string toc = args.Length > 1 ? args[1] : Path.Combine(folder, "Sample.toc");

            RegisterCloud();
            System.Windows.Forms.Application.EnableVisualStyles();
            TargetEditor editor = new TargetEditor(target, toc);
            TELTATRO.AppKit.Application.Shared.PrimaryEditor = editor;
            // The analytics dialog opens modally as soon as the window is first shown. Closing it
            // leaves the editor window running.
            editor.Shown += (s, e) => editor.EditAnalytics();
            System.Windows.Forms.Application.Run(editor);
            return 0;
        }

        public static void RegisterCloud()
        {
            CloudServiceStandIn cloud = new CloudServiceStandIn();
            TorbeTraContainer.Shared.Register<IMadCloudServiceProvider>(cloud);
            TorbeTraContainer.Shared.Register<IMadCloudProvider>(cloud);
        }
    }
}
