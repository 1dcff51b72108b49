// Stand-in for CoreKit's registry access over Mono's Microsoft.Win32.Registry, and for its
// password safe, which keeps credentials per key in a file under the user's application data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace TELTATRO.CoreKit
{
    public class PropertyPath : List<string>
    {
    }

    public class Registry : IDisposable
    {
        public const string VendorKey = @"Software\TELTATRO";

        internal RegistryKey mKey;

        public string GetAttributeString(string name) => mKey?.GetValue(name) as string;

        /// <summary>The application's path as its installer recorded it (value "Path" under the vendor key).</summary>
        public static IUrl GetMadCapApplicationPath(string product)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(VendorKey + "\\" + product))
            {
                return new Url(key?.GetValue("Path") as string);
            }
        }

        public void Dispose() => mKey?.Dispose();
    }

    public class ReadOnlyRegistry : Registry
    {
        /// <summary>The path starts with the hive ("CurrentUser" or "LocalMachine"), then its sub keys.</summary>
        public ReadOnlyRegistry(PropertyPath path)
        {
            RegistryKey hive = path[0] == "LocalMachine" ? Microsoft.Win32.Registry.LocalMachine : Microsoft.Win32.Registry.CurrentUser;
            mKey = hive.OpenSubKey(string.Join("\\", path.Skip(1)));
        }

        public ReadOnlyRegistry(Registry parent, string name)
        {
            mKey = parent.mKey?.OpenSubKey(name);
        }
    }

    public class PasswordSafe
    {
        readonly string mFile;
        readonly XElement mRoot;

        public PasswordSafe(string folder, object owner)
        {
            mFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELTATRO", folder, "credentials.xml");
            mRoot = File.Exists(mFile) ? XElement.Load(mFile) : new XElement("Credentials");
        }

        XElement Find(string key) => mRoot.Elements("Credential").FirstOrDefault(e => (string)e.Attribute("Key") == key);

        public bool GetCredential(string key, out string user, out string password)
        {
            XElement e = Find(key);
            user = (string)e?.Attribute("User");
            password = (string)e?.Attribute("Password");
            return e != null;
        }

        public void AddCredential(string key, string user, string password)
        {
            RemoveCredential(key);
            mRoot.Add(new XElement("Credential", new XAttribute("Key", key), new XAttribute("User", user), new XAttribute("Password", password)));
        }

        public void RemoveCredential(string key) => Find(key)?.Remove();

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(mFile));
            mRoot.Save(mFile);
        }
    }
}
