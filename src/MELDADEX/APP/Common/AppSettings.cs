using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Settings of the application.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Settings of the database.
        /// </summary>
        public static DatabaseSettings Database { get; } = new DatabaseSettings();
    }

    /// <summary>
    /// Settings of the database.
    /// </summary>
    public class DatabaseSettings
    {
        /// <summary>
        /// Connection string of the database.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Where the data is served from.
        /// </summary>
        public DatabaseType DatabaseType { get; set; }
    }
}
