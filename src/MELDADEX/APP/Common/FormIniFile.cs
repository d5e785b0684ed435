using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Settings files of the application's windows: location, size and named layout values.
    /// </summary>
    public static class FormIniFile
    {
        /// <summary>
        /// Start of the name of the application's settings files.
        /// </summary>
        public const string APPNAME = "StoreManager.";

        private const string Layout = ".Layout.";

        /// <summary>
        /// Loads a settings file.
        /// </summary>
        /// <param name="path">Folder of the file</param>
        /// <param name="name">Name of the file without its extension</param>
        public static SettingsFile LoadSettings(string path, string name)
        {
            return new SettingsFile(Path.Combine(path, name + ".ini"));
        }

        /// <summary>
        /// Keeps a window's location and size under its key.
        /// </summary>
        public static void SaveLocationSize(Form form, SettingsFile settings, string key)
        {
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            settings[key + ".Bounds"] = new RectangleConverter().ConvertToInvariantString(bounds);
        }

        /// <summary>
        /// Puts a window back at the location and size kept under its key, if any.
        /// </summary>
        public static void RestoreLocationSize(Form form, SettingsFile settings, string key)
        {
            string bounds = settings[key + ".Bounds"];
            if (string.IsNullOrEmpty(bounds))
                return;

            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = (Rectangle)new RectangleConverter().ConvertFromInvariantString(bounds);
        }

        /// <summary>
        /// Keeps a window's named layout values under its key.
        /// </summary>
        public static void SaveLayoutSettings(Form form, SettingsFile settings, string key, Dictionary<string, string> values)
        {
            foreach (var pair in values)
                settings[key + Layout + pair.Key] = pair.Value;
        }

        /// <summary>
        /// The named layout values kept under a window's key.
        /// </summary>
        public static Dictionary<string, string> GetLayoutSettings(Form form, SettingsFile settings, string key)
        {
            string prefix = key + Layout;
            return settings.Keys.Where(name => name.StartsWith(prefix)).ToDictionary(name => name.Substring(prefix.Length), name => settings[name]);
        }
    }
}
