using MELDADEX.APP.Admin.Core;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Settings of the application, read from its settings file.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Settings of the database.
        /// </summary>
        public static rrConfigDatabase Database => ConfigurationManagement.Read().Database;

        /// <summary>
        /// Settings of the register.
        /// </summary>
        public static rrConfigRegister Regiter => ConfigurationManagement.Read().Register;
    }
}
