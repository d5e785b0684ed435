using System;
using System.IO;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Where and what the application is.
    /// </summary>
    public static class ApplicationData
    {
        /// <summary>
        /// Name of the application.
        /// </summary>
        public const string Name = "Store Manager";

        /// <summary>
        /// Version of the application.
        /// </summary>
        public static Version Version => typeof(ApplicationData).Assembly.GetName().Version;

        /// <summary>
        /// Folder of the user's settings of the application, made when missing.
        /// </summary>
        public static string DataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "StoreManager");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
