namespace MELDADEX.RMSPOP.Common
{
    /// <summary>
    /// Configuration of the purchase order reports.
    /// </summary>
    public class RmsAppConfig
    {
        /// <summary>
        /// Connection to the store database.
        /// </summary>
        public dbConnection Database { get; set; }
    }

    /// <summary>
    /// Connection of the purchase order reports to the store database.
    /// </summary>
    public class dbConnection
    {
        /// <summary>Name of the database.</summary>
        public string Database { get; set; }

        /// <summary>Server of the database.</summary>
        public string Server { get; set; }

        /// <summary>Login.</summary>
        public string User { get; set; }

        /// <summary>Password of the login.</summary>
        public string Password { get; set; }

        /// <summary>Network packet size.</summary>
        public int PacketSize { get; set; }
    }
}
