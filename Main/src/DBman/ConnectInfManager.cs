using System.Collections.Generic;
using System.IO;

namespace DBman
{
    /// <summary>
    /// Connection settings as key/value pairs, loaded from "key=value" lines of the ini file when it exists.
    /// </summary>
    public class ConnectInfManager
    {
        public Dictionary<string, string> configs = new Dictionary<string, string>();

        public ConnectInfManager(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split > 0) configs[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }
    }
}
