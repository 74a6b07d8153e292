// Stand-in for SQL Server, for 005's SqlDataExtension (joined into 001) and the framework's SqlClient under Mono:
// a small TDS 7.4 service on 127.0.0.1 that answers prelogin (no encryption), login, SQL batches and RPC calls
// (sp_executesql, stored procedures) by running the statements on PostgreSQL through Npgsql. The login's user and
// password log in to PostgreSQL; the login's database ("Initial Catalog") names the PostgreSQL database.
// TSql.cs translates the T-SQL that the extension, its query builder and SqlConnection.GetSchema send.
// Run: dotnet SqlServer.dll --port 14330 --postgres "Host=127.0.0.1;Port=5432;Database=boldreports_test"
using System.Net;
using System.Net.Sockets;
using SqlServer;

int port = 14330;
string postgres = "Host=127.0.0.1;Port=5432;Database=postgres";
for (int index = 0; index < args.Length; index++)
{
    switch (args[index])
    {
        case "--port": port = int.Parse(args[++index]); break;
        case "--postgres": postgres = args[++index]; break;
        default: throw new ArgumentException("Unknown argument " + args[index]);
    }
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => new TdsSession(client, postgres).Run()) { IsBackground = true }.Start();
}
