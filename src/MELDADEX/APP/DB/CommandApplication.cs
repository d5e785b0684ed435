using MELDADEX.APP.Common;
using System;
using System.Data;
using System.Data.SqlClient;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The main window's commands on the store database.
    /// </summary>
    public class CommandApplication
    {
        /// <summary>
        /// The customers waiting to be imported.
        /// </summary>
        public DataSet GetImportCustomers(SqlConnection connection)
        {
            return Sql.Fill(Sql.Command(connection, null, "SELECT id, account_number, first_name, last_name FROM import_customer"));
        }

        /// <summary>
        /// Moves the customers waiting to be imported into the customers, in the transaction.
        /// </summary>
        public void InsertImportCustomer(SqlTransaction transaction)
        {
            Sql.Command(transaction.Connection, transaction,
                "INSERT INTO customer (account_number, first_name, last_name) SELECT account_number, first_name, last_name FROM import_customer; " +
                "DELETE FROM import_customer").ExecuteNonQuery();
        }

        /// <summary>
        /// Records that the cashier clocks out of this register now.
        /// </summary>
        /// <returns>Id of the new time card record</returns>
        public int UpdateTimeCard(SqlConnection connection, int userId)
        {
            Sql.Command(connection, null,
                "INSERT INTO time_card (created_date, terminal_id, created_by, user_id, user_login, user_name, password, user_email, " +
                "user_online_hrid, user_report_to, user_dept_id, time_card_entity, isIN, time_card_active, customer, cashing_cheque) " +
                "SELECT @created, @terminal, login, id, login, name, password, email, online_hrid, report_to, dept_id, @entity, 0, 1, 0, 0 " +
                "FROM cashier WHERE id = @user",
                "@created", DateTimeOffset.Now, "@terminal", AppSettings.Regiter.Number, "@entity", ApplicationData.Name, "@user", userId).ExecuteNonQuery();

            return Convert.ToInt32(Sql.Command(connection, null, "SELECT MAX(mig) FROM time_card WHERE user_id = @user", "@user", userId).ExecuteScalar());
        }

        /// <summary>
        /// A time card record.
        /// </summary>
        public DataSet SelectFromTimeCard(SqlConnection connection, int id)
        {
            return Sql.Fill(Sql.Command(connection, null, "SELECT * FROM time_card WHERE mig = @id", "@id", id));
        }
    }
}
