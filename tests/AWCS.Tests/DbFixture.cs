using System;
using AWCS;
using Xunit;

namespace AWCS.Tests
{
    /// <summary>
    /// Points MOD_Define's database settings at the test database that test.sh creates and connects
    /// Mod_dbmySQL once. Test classes that use the database join the collection "db" (one at a time).
    /// </summary>
    public class DbFixture
    {
        public const string Host = "127.0.0.1", Port = "3306", User = "awcs", Password = "awcs1234", Database = "awcs";

        /// <summary>For a second, independent MySqlConnector connection.</summary>
        public const string ConnectionString = "Server=" + Host + ";Port=" + Port + ";Database=" + Database + ";Uid=" + User + ";Pwd=" + Password;

        public DbFixture()
        {
            UseTestSettings();
            if (!Mod_dbmySQL.myDB_Connect()) throw new InvalidOperationException("test database not reachable: run test.sh");
        }

        public static void UseTestSettings()
        {
            MOD_Define.gs_myDBIP = Host;
            MOD_Define.gs_myDBPort = Port;
            MOD_Define.gs_myDBID = User;
            MOD_Define.gs_myDBPW = Password;
            MOD_Define.gs_myDBName = Database;
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture>
    {
    }
}
