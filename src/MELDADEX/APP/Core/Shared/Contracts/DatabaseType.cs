namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// Where the application's data is served from.
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// Straight from the SQL database.
        /// </summary>
        SQL,

        /// <summary>
        /// Through the site controller's service.
        /// </summary>
        SiteController
    }
}
