using System.Collections.Generic;

namespace MELDADEX.APP.Resources
{
    /// <summary>
    /// The application's message texts by key.
    /// </summary>
    public static class ResAppText
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["ERR_CONFIG_FILE"] = "The settings file names no core module.",
            ["ERR_CREATE_OBJECT"] = "Cannot create the module {0}.",
            ["ERR_DB_FRONT_OFFICE"] = "The store database must be set up in the back office first.",
            ["MSG_ASK_CACHE"] = "Clear the cached data of all modules?",
            ["MSG_ASK_EXIT"] = "Close the store manager?",
            ["MSG_APP_RESTART"] = "The change takes effect after a restart. Restart now?",
            ["MSG_DB_STATE"] = "Schema of module {0}: {1}",
        };

        /// <summary>
        /// The text of a key, with its arguments put in.
        /// </summary>
        public static string Text(string key, params object[] args)
        {
            return string.Format(texts[key], args);
        }
    }
}
