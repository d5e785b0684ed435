using MELDADEX.RMSPOP.Common;

namespace MELDADEX.POP
{
    /// <summary>
    /// State of the purchase order reports.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// The configuration the purchase order reports run with.
        /// </summary>
        public static RmsAppConfig App { get; private set; }

        /// <summary>
        /// Loads the configuration of the purchase order reports for a utility program.
        /// </summary>
        /// <param name="user">User the reports run as</param>
        /// <param name="password">Password of the user</param>
        /// <param name="config">Configuration with the reports' database connection</param>
        /// <param name="utility">Whether the caller is a utility rather than the purchase order program</param>
        public void LoadAppForUtility(string user, string password, RmsAppConfig config, bool utility)
        {
            App = config;
        }
    }
}
