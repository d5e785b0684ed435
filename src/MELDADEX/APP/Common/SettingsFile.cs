using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Named values kept in a file, one "key=value" a line.
    /// </summary>
    public class SettingsFile
    {
        private readonly string fileName;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Reads the file, if it exists.
        /// </summary>
        /// <param name="fileName">Full name of the file</param>
        public SettingsFile(string fileName)
        {
            this.fileName = fileName;
            if (!File.Exists(fileName))
                return;

            foreach (string line in File.ReadAllLines(fileName))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    values[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }

        /// <summary>
        /// A value by its key; null when the file has none.
        /// </summary>
        public string this[string key]
        {
            get { return values.TryGetValue(key, out string value) ? value : null; }
            set { values[key] = value; }
        }

        /// <summary>
        /// The keys of the values.
        /// </summary>
        public IEnumerable<string> Keys => values.Keys;

        /// <summary>
        /// Writes the values back to the file.
        /// </summary>
        public void Update()
        {
            File.WriteAllLines(fileName, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
