using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// The modules' enabled state stored in the store database.
    /// </summary>
    public static class boSysApplication
    {
        /// <summary>
        /// Numbers of the enabled modules, or null when no choice is stored.
        /// </summary>
        public static int[] GetModules(IBusinessContext context)
        {
            DataTable modules = Sql.Table(((IDatabaseContext)context).Database.ConnectionString, "SELECT number, enabled FROM app_module");
            if (modules.Rows.Count == 0)
                return null;

            return modules.AsEnumerable().Where(row => row.Field<bool>("enabled")).Select(row => row.Field<int>("number")).ToArray();
        }

        /// <summary>
        /// Stores the modules' enabled state in place of the stored one.
        /// </summary>
        public static void SetModules(IBusinessContext context, IEnumerable<rrappModule> modules)
        {
            using (var connection = new SqlConnection(((IDatabaseContext)context).Database.ConnectionString))
            {
                connection.Open();
                SqlTransaction transaction = connection.BeginTransaction();
                Sql.Command(connection, transaction, "DELETE FROM app_module").ExecuteNonQuery();
                foreach (rrappModule module in modules)
                    Sql.Command(connection, transaction, "INSERT INTO app_module (number, enabled) VALUES (@number, @enabled)",
                        "@number", module.Number, "@enabled", module.Enabled).ExecuteNonQuery();
                transaction.Commit();
            }
        }
    }
}
