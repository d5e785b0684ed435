using System.Data;
using System.Data.SqlClient;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Commands with parameters given as name and value pairs.
    /// </summary>
    internal static class Sql
    {
        /// <summary>
        /// A command on the connection, in the transaction if one is given.
        /// </summary>
        public static SqlCommand Command(SqlConnection connection, SqlTransaction transaction, string text, params object[] parameters)
        {
            var command = new SqlCommand(text, connection, transaction);
            for (int ix = 0; ix < parameters.Length; ix += 2)
                command.Parameters.AddWithValue((string)parameters[ix], parameters[ix + 1]);
            return command;
        }

        /// <summary>
        /// Runs a query on its own connection and gives its first result.
        /// </summary>
        public static DataTable Table(string connectionString, string text, params object[] parameters)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return Fill(Command(connection, null, text, parameters)).Tables[0];
            }
        }

        /// <summary>
        /// Runs a query and gives all its results.
        /// </summary>
        public static DataSet Fill(SqlCommand command)
        {
            var data = new DataSet();
            using (command)
                new SqlDataAdapter(command).Fill(data);
            return data;
        }
    }
}
