using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Resources;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Who checks the database: the back office may set it up, the front office may not.
    /// </summary>
    public enum DatabaseAccessType
    {
        /// <summary>
        /// The store's administrator.
        /// </summary>
        BackOffice,

        /// <summary>
        /// A cashier.
        /// </summary>
        FrontOffice
    }

    /// <summary>
    /// Keeps the store database's schema: the program's tables, and a version row for the core
    /// module and each module whose data the database serves.
    /// </summary>
    public static class DatabaseManager
    {
        /// <summary>
        /// Version of the schema that the program ships.
        /// </summary>
        public const int Version = 1;

        /// <summary>
        /// Whether the database holds the program's tables.
        /// </summary>
        public static bool HasSchema(string connectionString)
        {
            return Installed(connectionString) != null;
        }

        /// <summary>
        /// Sets up what the database lacks for the core module and the selected modules: the back
        /// office applies it, the front office is refused when the core schema is missing and
        /// leaves out the modules that are not set up.
        /// </summary>
        /// <returns>true when something was applied</returns>
        public static bool Check(IDatabaseContext database, DatabaseAccessType accessType, List<int> selects, int coreNumber)
        {
            string connectionString = database.Database.ConnectionString;
            List<int> installed = Installed(connectionString);

            if (accessType == DatabaseAccessType.BackOffice)
                return Install(connectionString, installed, selects.Concat(new[] { coreNumber }));

            if (installed == null || !installed.Contains(coreNumber))
                throw new ValidationException(ResAppText.Text("ERR_DB_FRONT_OFFICE"));

            selects.RemoveAll(number => !installed.Contains(number));
            return false;
        }

        /// <summary>
        /// Shows the schema state of the core module and the selected modules, and applies what is
        /// missing when the user asks.
        /// </summary>
        /// <returns>true when something was applied</returns>
        public static bool Admin(IDatabaseContext database, List<int> selects, int coreNumber)
        {
            string connectionString = database.Database.ConnectionString;
            List<int> installed = Installed(connectionString);
            int[] numbers = new[] { coreNumber }.Concat(selects).Distinct().ToArray();

            using (var form = new Form { Name = "frmDatabaseAdmin", Text = "Database", StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Dock = DockStyle.Fill };
                foreach (int number in numbers)
                    list.Items.Add(ResAppText.Text("MSG_DB_STATE", number, installed != null && installed.Contains(number) ? "applied" : "missing"));
                var apply = new Button { Name = "Apply", Text = "Apply", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.AddRange(new Control[] { list, apply });

                return form.ShowDialog() == DialogResult.OK && Install(connectionString, installed, numbers);
            }
        }

        private static List<int> Installed(string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                try
                {
                    return Sql.Fill(Sql.Command(connection, null, "SELECT module FROM schema_version WHERE version = @version", "@version", Version))
                        .Tables[0].AsEnumerable().Select(row => row.Field<int>("module")).ToList();
                }
                catch (SqlException)
                {
                    // A database without the version table has no schema of the program yet.
                    return null;
                }
            }
        }

        private static bool Install(string connectionString, List<int> installed, IEnumerable<int> numbers)
        {
            List<int> missing = numbers.Distinct().Where(number => installed == null || !installed.Contains(number)).ToList();
            if (missing.Count == 0)
                return false;

            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlTransaction transaction = connection.BeginTransaction();
                if (installed == null)
                {
                    using (var script = new StreamReader(typeof(DatabaseManager).Assembly.GetManifestResourceStream("MELDADEX.APP.DB.Schema.sql")))
                        Sql.Command(connection, transaction, script.ReadToEnd()).ExecuteNonQuery();
                    Sql.Command(connection, transaction, "INSERT INTO app_role_member (login_name) VALUES (@login)",
                        "@login", new SqlConnectionStringBuilder(connectionString).UserID).ExecuteNonQuery();
                }

                foreach (int number in missing)
                    Sql.Command(connection, transaction, "INSERT INTO schema_version (module, version) VALUES (@module, @version)",
                        "@module", number, "@version", Version).ExecuteNonQuery();
                transaction.Commit();
            }

            return true;
        }
    }

    /// <summary>
    /// The modules whose data the database serves.
    /// </summary>
    public static class ModuleDatabaseAdmin
    {
        /// <summary>
        /// Selects every found module.
        /// </summary>
        public static List<int> Select(SortedList<int, ModuleContextBase> modules)
        {
            return modules.Keys.ToList();
        }

        /// <summary>
        /// Leaves out the found modules that the check did not keep selected.
        /// </summary>
        public static void Apply(List<int> selects, SortedList<int, ModuleContextBase> modules)
        {
            foreach (int number in modules.Keys.Except(selects).ToList())
                modules.Remove(number);
        }
    }
}
