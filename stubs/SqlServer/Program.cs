// Stand-in for SQL Server. It listens on a loopback port and speaks enough of TDS 7.4 for the
// SqlClient of the program: pre-login without encryption, any login, SQL batches, sp_executesql
// calls with parameters, transactions, attention. Every statement runs on a SQLite file as it is
// written; results, row counts and errors are SQLite's. It is no SQL Server: no T-SQL of its own,
// no security, no catalogs.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Starts the stand-in: <c>SqlServer.exe address port sqlite-file</c>; port 0 takes a free one.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Listens and serves each client on a thread of its own; prints "LISTENING port" once ready.
        /// </summary>
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Parse(args[0]), int.Parse(args[1]));
            listener.Start();
            Session.Prepare(args[2]);
            Console.WriteLine("LISTENING " + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client, args[2]).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
