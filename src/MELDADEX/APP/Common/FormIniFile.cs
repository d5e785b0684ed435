using System.IO;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Settings files of the application's windows.
    /// </summary>
    public static class FormIniFile
    {
        /// <summary>
        /// Start of the name of the application's settings files.
        /// </summary>
        public const string APPNAME = "StoreManager.";

        /// <summary>
        /// Loads a settings file.
        /// </summary>
        /// <param name="path">Folder of the file</param>
        /// <param name="name">Name of the file without its extension</param>
        public static SettingsFile LoadSettings(string path, string name)
        {
            return new SettingsFile(Path.Combine(path, name + ".ini"));
        }
    }
}
