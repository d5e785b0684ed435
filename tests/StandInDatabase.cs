using MELDADEX.APP.Admin.Core;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Manager.Tests
{
    /// <summary>
    /// The SQL Server stand-in on a free loopback port over a fresh SQLite file; the program's
    /// settings point at it while it runs.
    /// </summary>
    sealed class StandInDatabase : IDisposable
    {
        readonly Process server;
        readonly string file = Path.GetTempFileName();

        public StandInDatabase(string login = "manager")
        {
            server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe")}\" 127.0.0.1 0 \"{file}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string port = server.StandardOutput.ReadLine().Split(' ')[1];
            ConnectionString = $"Data Source=127.0.0.1,{port};Initial Catalog=Store;User ID={login};Password=secret";
            var settings = ConfigurationManagement.Read();
            settings.Database.ConnectionString = ConnectionString;
            ConfigurationManagement.Write(settings);
        }

        public string ConnectionString { get; }

        /// <summary>Runs a statement with name and value pairs; gives the first value of its result.</summary>
        public object Run(string sql, params object[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                var command = new SqlCommand(sql, connection);
                for (int ix = 0; ix < parameters.Length; ix += 2)
                    command.Parameters.AddWithValue((string)parameters[ix], parameters[ix + 1]);
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            File.Delete(file);
        }
    }
}
