// Stand-in for the Feedback Explorer application. "FeedbackExplorer.exe --register" records its
// own path where the kit's install check looks (the current user's registry); started with a
// feedback file, it records the file it was asked to open in FeedbackExplorer/opened.log under
// the user's application data, and prints it.
using System;
using System.IO;
using TELTATRO.CoreKit;

namespace FeedbackExplorer
{
    public static class Program
    {
        public static string OpenedLog => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELTATRO", "FeedbackExplorer", "opened.log");

        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "--register")
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Registry.VendorKey + "\\FeedbackExplorer"))
                {
                    key.SetValue("Path", typeof(Program).Assembly.Location);
                }
                Console.WriteLine("Registered " + typeof(Program).Assembly.Location);
                return 0;
            }
            string file = args.Length > 0 && args[0].Length > 0 ? Path.GetFullPath(args[0]) : "(no file)";
            Directory.CreateDirectory(Path.GetDirectoryName(OpenedLog));
            File.AppendAllText(OpenedLog, file + Environment.NewLine);
            Console.WriteLine("Feedback Explorer opened " + file);
            return 0;
        }
    }
}
