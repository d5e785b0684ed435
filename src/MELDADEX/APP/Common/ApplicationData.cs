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
