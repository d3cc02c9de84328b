// Stand-in for the ADODB COM library (Microsoft ActiveX Data Objects) over MySqlConnector: ADODB.Connection
// and the enums Mod_dbmySQL passes. It reads the ODBC-style connection string Mod_dbmySQL builds
// (server, port, Uid, pwd, Database, stmt) and runs its stmt after opening. Only the members the program
// calls are here.
using System;
using System.Data;
using System.IO;
using System.Net.Sockets;
using MySqlConnector;

namespace ADODB
{
    public enum ConnectModeEnum { adModeUnknown = 0, adModeReadWrite = 3 }

    public enum CursorLocationEnum { adUseServer = 2, adUseClient = 3 }

    public enum CursorTypeEnum { adOpenForwardOnly = 0, adOpenStatic = 3 }

    public enum LockTypeEnum { adLockReadOnly = 1 }

    public class Connection
    {
        // ADODB's texts for error 3704 and 3709 (Korean Windows).
        internal const string ClosedText = "개체가 닫혀 있으면 작업이 허용되지 않습니다.";
        internal const string InvalidText = "이 컨텍스트에서 연결이 닫혀 있거나 잘못되었습니다.";

        public string ConnectionString { get; set; } = "";
        public ConnectModeEnum Mode { get; set; }
        /// <summary>Seconds to wait for the connect (ADODB's default is 15).</summary>
        public int ConnectionTimeout { get; set; } = 15;
        public CursorLocationEnum CursorLocation { get; set; } = CursorLocationEnum.adUseServer;

        internal MySqlConnection Conn;

        internal bool IsOpen => Conn != null && Conn.State == ConnectionState.Open;

        public void Open(string ConnectionString = "", string UserID = "", string Password = "", int Options = -1)
        {
            if (!string.IsNullOrEmpty(ConnectionString)) this.ConnectionString = ConnectionString;

            var csb = new MySqlConnectionStringBuilder
            {
                Port = 3306,
                ConnectionTimeout = (uint)Math.Max(ConnectionTimeout, 1),
                Pooling = false,
                AllowUserVariables = true,
                AllowPublicKeyRetrieval = true,
            };
            string stmt = "";
            foreach (string part in this.ConnectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = part.Substring(0, eq).Trim().ToLowerInvariant(), value = part.Substring(eq + 1).Trim();
                switch (key)
                {
                    case "server": csb.Server = value; break;
                    case "port": if (value != "") csb.Port = uint.Parse(value); break;
                    case "uid": case "user": csb.UserID = value; break;
                    case "pwd": case "password": csb.Password = value; break;
                    case "database": csb.Database = value; break;
                    case "stmt": stmt = value; break;
                }
            }
            if (!string.IsNullOrEmpty(UserID)) csb.UserID = UserID;
            if (!string.IsNullOrEmpty(Password)) csb.Password = Password;

            var conn = new MySqlConnection(csb.ConnectionString);
            conn.Open();
            Conn = conn;
            if (stmt != "")
            {
                Run(stmt, null);
                // MySqlConnector reads and writes UTF-8 on the wire: keep the statement's connection
                // character set and collation (euckr for literals and COLLATE), but let the client and
                // result sets stay utf8mb4 so Korean text is converted by the server and comes back intact.
                Run("SET character_set_client = utf8mb4, character_set_results = utf8mb4", null);
            }
        }

        public void Close()
        {
            if (Conn == null) throw new InvalidOperationException(ClosedText);
            Conn.Dispose();
            Conn = null;
        }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options = -1)
        {
            if (Conn == null) throw new InvalidOperationException(ClosedText);
            RecordsAffected = Run(CommandText, null);
            return null;
        }

        /// <summary>Runs a statement that returns no rows; answers the number of rows it changed.</summary>
        internal int Run(string sql, object[] args)
        {
            try
            {
                using (var cmd = NewCommand(sql, args)) return cmd.ExecuteNonQuery();
            }
            catch (Exception ex) { throw Fail(ex); }
        }

        internal MySqlCommand NewCommand(string sql, object[] args)
        {
            if (Conn == null) throw new InvalidOperationException(InvalidText);
            var cmd = new MySqlCommand(sql, Conn);
            if (args != null)
                foreach (object arg in args) cmd.Parameters.Add(new MySqlParameter { Value = arg ?? DBNull.Value });
            return cmd;
        }

        /// <summary>
        /// A failure that leaves the session unusable (killed, server gone, network lost) is reported as
        /// the ODBC driver reports it, "MySQL server has gone away"; any other error keeps the server's
        /// message.
        /// </summary>
        internal Exception Fail(Exception ex)
        {
            bool lost = !IsOpen || ex is IOException || ex is SocketException || ex.InnerException is IOException
                || ex.InnerException is SocketException || ex is InvalidOperationException
                // 1042 unable to connect, 1053 server shutdown, 1927 connection killed (MariaDB)
                || (ex is MySqlException mex && (mex.Number == 1042 || mex.Number == 1053 || mex.Number == 1927));
            return lost ? new Exception("[MySQL][ODBC 3.51 Driver]MySQL server has gone away (" + ex.Message + ")", ex) : ex;
        }
    }
}
