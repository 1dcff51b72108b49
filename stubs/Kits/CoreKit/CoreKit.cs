// Stand-ins for the host's CoreKit: controllers and their log, URLs, file helpers, global
// settings and string lists.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace TELTATRO.CoreKit
{
    public class LogEntry
    {
        public string Subsystem { get; set; }
        public string Message { get; set; }
    }

    /// <summary>The running host's context; its log goes to standard output.</summary>
    public class ExecContext
    {
        public static ExecContext Current { get; } = new ExecContext();

        public void LogLine(string channel, string text) => Console.WriteLine("[" + channel + "] " + text);

        public void LogWarning(LogEntry entry) => Console.WriteLine("[Warning] " + entry.Subsystem + ": " + entry.Message);
    }

    public class Controller
    {
        public ExecContext ExecContext => ExecContext.Current;
    }

    public interface IUrl
    {
        IUrl Clone();
        bool DoesFileExist();
        IUrl AddFile(string name, string extension);
    }

    /// <summary>A web address or a local file path.</summary>
    public class Url : IUrl
    {
        readonly string mPath;

        public Url() : this(string.Empty) { }

        public Url(string path)
        {
            mPath = path ?? string.Empty;
        }

        public IUrl Clone() => new Url(mPath);

        public bool DoesFileExist() => mPath.Length != 0 && File.Exists(mPath);

        public IUrl AddFile(string name, string extension) => new Url(Path.Combine(mPath, name + extension));

        public override string ToString() => mPath;
    }

    public class FileSystem
    {
        public static FileSystem Shared { get; } = new FileSystem();

        /// <summary>Returns url, or the first "name (n).ext" beside it that no file holds yet.</summary>
        public IUrl GenerateUniqueUrl(IUrl url)
        {
            string path = url.ToString();
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            for (int i = 2; File.Exists(path); i++)
            {
                path = Path.Combine(folder, name + " (" + i + ")" + extension);
            }
            return new Url(path);
        }
    }

    public static class GlobalVariables
    {
        public static bool DebugMode { get; set; }
        public static OperatingSystemInfo OperatingSystem { get; } = new OperatingSystemInfo();
    }

    public class OperatingSystemInfo
    {
        /// <summary>True when a network interface other than loopback is up.</summary>
        public bool IsConnectedToInternet() => NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
    }

    public class StringList : System.Collections.Generic.List<string>
    {
        readonly char mSeparator;

        public StringList(char separator, bool unused)
        {
            mSeparator = separator;
        }

        public override string ToString() => string.Join(mSeparator + " ", this);
    }
}
