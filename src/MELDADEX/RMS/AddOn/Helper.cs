using MELDADEX.APP.DB;
using System.Data.SqlClient;

namespace MELDADEX.RMS.AddOn
{
    /// <summary>
    /// Checks of the store database for the program.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Whether the login of the connection string may use the program: it must be a member of the
        /// program's role once the database holds the program's tables.
        /// </summary>
        public static bool ValidateRoleMember(string connectionString)
        {
            if (!DatabaseManager.HasSchema(connectionString))
                return true;

            return Sql.Table(connectionString, "SELECT login_name FROM app_role_member WHERE login_name = @login",
                "@login", new SqlConnectionStringBuilder(connectionString).UserID).Rows.Count > 0;
        }
    }
}
