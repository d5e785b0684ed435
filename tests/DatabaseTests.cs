/*
 * Tests the data layer against a new StandInDatabase for each test, which xUnit disposes
 * afterwards. The tests cover the schema check for front and back office, recording and reading a
 * time card, importing waiting customers inside a caller's transaction, role membership and the
 * start-up ending when it is refused, cashier rights and their cache, and writing settings and
 * building the module list from them.
 */
using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Manager;
using MELDADEX.RMS.AddOn;
using MELDADEX.RMS.BO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Manager.Tests
{
    public class DatabaseTests : IDisposable
    {
        readonly StandInDatabase database = new StandInDatabase();

        public void Dispose() => database.Dispose();

        /// <summary>
        /// Gives DatabaseManager.Check only the database settings, which the StandInDatabase
        /// constructor pointed at the new server.
        /// </summary>
        class SchemaContext : IDatabaseContext
        {
            public rrConfigDatabase Database { get; } = AppSettings.Database;
        }

        [Fact]
        public void CheckAppliesTheSchemaInTheBackOfficeOnly()
        {
            var context = new SchemaContext();
            // On an empty database the front office may not set up a schema: Check throws and no
            // schema is left.
            Assert.Throws<ValidationException>(() => DatabaseManager.Check(context, DatabaseAccessType.FrontOffice, new List<int> { 110 }, 100));
            Assert.False(DatabaseManager.HasSchema(database.ConnectionString));

            // The back office applies the schema and returns true. A second call has nothing to
            // apply and returns false, and the schema brings one administrator cashier.
            Assert.True(DatabaseManager.Check(context, DatabaseAccessType.BackOffice, new List<int> { 110 }, 100));
            Assert.False(DatabaseManager.Check(context, DatabaseAccessType.BackOffice, new List<int> { 110 }, 100));
            Assert.Equal(1L, database.Run("SELECT COUNT(*) FROM cashier WHERE is_admin = 1"));

            // A cashier may use what is set up; a module not set up is left out.
            var selects = new List<int> { 110, 120 };
            Assert.False(DatabaseManager.Check(context, DatabaseAccessType.FrontOffice, selects, 100));
            // Check edits the passed list in place.
            Assert.Equal(new[] { 110 }, selects);
        }

        [Fact]
        public void TimeCardIsRecordedAndReadBack()
        {
            var context = DesktopContext.SignIn("Test", 100, 1);
            var access = (ContextAccessManagerRms)context.Access;
            var command = new CommandApplication();

            using (var connection = new SqlConnection(database.ConnectionString))
            {
                connection.Open();
                // UpdateTimeCard returns the id of the new row, which is used to read it back.
                int id = command.UpdateTimeCard(connection, access.UserID);
                DataRow row = command.SelectFromTimeCard(connection, id).Tables[0].Rows[0];

                Assert.Equal(id, row.Field<int>("mig"));
                Assert.Equal("Administrator", row.Field<string>("user_name"));
                Assert.Equal(AppSettings.Regiter.Number, row.Field<int>("terminal_id"));
                Assert.False(row.Field<bool>("isIN"));
                Assert.True(row.Field<bool>("time_card_active"));
                // A window of one minute either side allows for clock and server delay.
                Assert.InRange(row.Field<DateTimeOffset>("created_date"), DateTimeOffset.Now.AddMinutes(-1), DateTimeOffset.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void WaitingCustomersAreImportedInATransaction()
        {
            DesktopContext.SignIn("Test", 100, 1);
            database.Run("INSERT INTO import_customer (account_number, last_name) VALUES ('A1', 'Smith'), ('A2', 'Jones')");
            var command = new CommandApplication();

            using (var connection = new SqlConnection(database.ConnectionString))
            {
                connection.Open();
                Assert.Equal(2, command.GetImportCustomers(connection).Tables[0].Rows.Count);

                SqlTransaction rolledBack = connection.BeginTransaction();
                command.InsertImportCustomer(rolledBack);
                // Rolling back leaves customer empty, which shows that the insert runs on the
                // given transaction.
                rolledBack.Rollback();
                Assert.Equal(0L, database.Run("SELECT COUNT(*) FROM customer"));

                SqlTransaction transaction = connection.BeginTransaction();
                command.InsertImportCustomer(transaction);
                transaction.Commit();
            }

            Assert.Equal("Jones", database.Run("SELECT last_name FROM customer WHERE account_number = 'A2'"));
            // After the commit both rows are in customer and import_customer is emptied.
            Assert.Equal(0L, database.Run("SELECT COUNT(*) FROM import_customer"));
        }

        [Fact]
        public void RoleMembershipIsRefusedForAnUnknownLogin()
        {
            Assert.True(Helper.ValidateRoleMember(database.ConnectionString));
            DesktopContext.SignIn("Test", 100, 1);

            Assert.True(Helper.ValidateRoleMember(database.ConnectionString));
            // The same server refuses membership for a login it does not know.
            Assert.False(Helper.ValidateRoleMember(new SqlConnectionStringBuilder(database.ConnectionString) { UserID = "stranger" }.ConnectionString));

            // The program's start ends there, and so does its message loop.
            database.Run("DELETE FROM app_role_member");
            // Exceptions from the message loop are collected, so a failure during the aborted
            // start fails the test.
            var errors = new List<Exception>();
            ThreadExceptionEventHandler record = (sender, e) => errors.Add(e.Exception);
            Application.ThreadException += record;
            // The form needs an STA thread. Making it a background thread keeps a hang from
            // holding up the process, and Join shows whether Application.Run returned.
            var program = new Thread(() => Application.Run(new frmMaster())) { IsBackground = true };
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            bool ended = program.Join(TimeSpan.FromSeconds(30));
            Application.ThreadException -= record;
            Assert.True(ended);
            Assert.Empty(errors);
        }

        [Fact]
        public void RightsAreProbedWithAndWithoutViewOnly()
        {
            DesktopContext.SignIn("Test", 100, 1);
            // Cashier 2 is not an administrator and has one full right and one view-only right.
            database.Run("INSERT INTO cashier (number, name, role_id, is_admin) VALUES (2, 'Clerk', 5, 0)");
            database.Run("INSERT INTO cashier_right (cashier_id, right_name, view_only) VALUES (2, 'FULL', 0), (2, 'VIEW', 1)");

            var context = DesktopContext.SignIn("Test", 100, 2);
            var access = (ContextAccessManagerRms)ServiceProvider.Instance.GetObject(typeof(ContextAccessManager));

            // The service provider hands out the same access manager that the context holds.
            Assert.Same(context.Access, access);
            Assert.False(context.StartAsStoreAdmin);
            Assert.False(access.IsAdmin);
            Assert.True(access.Probe("FULL") && !access.CheckHasViewOnlyAccess("FULL"));
            Assert.True(access.Probe("VIEW") && access.CheckHasViewOnlyAccess("VIEW"));
            Assert.False(access.Probe("OTHER"));

            database.Run("DELETE FROM cashier_right WHERE right_name = 'FULL'");
            // The deleted right still probes true from the cache until context.Clear drops it.
            Assert.True(access.Probe("FULL"));
            context.Clear();
            Assert.False(access.Probe("FULL"));

            // Cashier 9, which this test never inserts, is expected to start as store
            // administrator.
            Assert.True(DesktopContext.SignIn("Test", 100, 9).StartAsStoreAdmin);
        }

        [Fact]
        public void SettingsAreReadAndWrittenBack()
        {
            var settings = ConfigurationManagement.Read();
            int number = settings.Register.Number;
            // Adding 41 makes the written number differ from the one read, so the check proves the
            // write. The finally block restores it.
            settings.Register.Number = number + 41;
            ConfigurationManagement.Write(settings);
            try
            {
                Assert.Equal(number + 41, AppSettings.Regiter.Number);
                Assert.Equal(database.ConnectionString, AppSettings.Database.ConnectionString);

                // The application built from the settings lists only module 110.
                rrappApplication application = ApplicationBuilder.Build(null);
                Assert.Equal(new[] { 110 }, application.Modules.Select(module => module.Number));
                // An empty list of enabled numbers disables every module.
                application.Enable(new int[0]);
                Assert.False(application.Modules[0].Enabled);
                // The module's Type must create an IModuleBuilder through ObjectFactory.
                Assert.IsAssignableFrom<IModuleBuilder>(ObjectFactory.GetObject(application.Modules[0].Type));
            }
            finally
            {
                settings.Register.Number = number;
                ConfigurationManagement.Write(settings);
            }
        }
    }
}
