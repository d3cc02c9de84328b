/*
 * Tests Mod_dbmySQL and Mod_etc against the live test database: connecting, reading rows through
 * the myRs slots, executing statements, binding ? parameters, password hashing, and reconnecting
 * after the server drops the session. Joining the "db" collection makes the class share
 * DbFixture's one connection and keeps other database test classes from running at the same time.
 * The asserted return codes are these: myRs_Open gives 1 with rows, 0 without and -99 on bad SQL,
 * and myRs_Execute gives 1 or -1.
 */
using System;
using System.IO;
using AWCS;
using MySqlConnector;
using Xunit;

namespace AWCS.Tests
{
    [Collection("db")]
    public class DbTests
    {
        public DbTests()
        {
            // xUnit builds a new DbTests for every test, so this runs before each one and removes
            // DBTEST rows left by an earlier test or run.
            Mod_dbmySQL.myRs_Execute("DELETE FROM TB_CODEMAST WHERE GUBUN = 'DBTEST'");
        }

        /// <summary>
        /// Reads the named field of the current row in recordset slot slot; Convert.ToString turns
        /// numbers into text and DBNull into "", which is why the asserts compare strings such as
        /// "6".
        /// </summary>
        static string Field(int slot, string name) => Convert.ToString(Mod_dbmySQL.myRs[slot].Fields[name].Value);

        [Fact]
        public void Connect_True_With_Right_Settings_False_And_Logged_With_Wrong_Password()
        {
            try
            {
                // The wrong password stays in MOD_Define until the finally block restores the test
                // settings and reconnects, so later tests in the collection still find a working
                // connection.
                MOD_Define.gs_myDBPW = "wrong-password";
                Assert.False(Mod_dbmySQL.myDB_Connect());
                string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"));
                Assert.Contains("myDB_Connect: Access denied", log);
            }
            finally
            {
                DbFixture.UseTestSettings();
                Assert.True(Mod_dbmySQL.myDB_Connect());
            }
            // Checks that the restored connection is on the awcs database.
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT DATABASE() AS DB"));
            Assert.Equal("awcs", Field(0, "DB"));
        }

        [Fact]
        public void Open_Answers_1_With_Rows_0_Without_And_Minus99_On_Bad_Sql()
        {
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT '한글 텍스트' AS K, NULL AS N, 5 AS I UNION ALL SELECT '둘', 'x', 6"));
            Assert.Equal(2, Mod_dbmySQL.myRs[0].RecordCount);
            // Lower-case "k" still finds column K, because field names match without regard to
            // case.
            Assert.Equal("한글 텍스트", Field(0, "k"));
            // Read without Field, which would turn DBNull into "", so that the NULL column is
            // shown to arrive as DBNull rather than null.
            Assert.IsType<DBNull>(Mod_dbmySQL.myRs[0].Fields["N"].Value);
            Mod_dbmySQL.myRs[0].MoveNext();
            Assert.Equal("6", Field(0, "I"));
            Mod_dbmySQL.myRs[0].MoveNext();
            // Two rows, so MoveNext takes pos from 0 to 1 and then to 2, and EOF (pos >= 2)
            // becomes true.
            Assert.True(Mod_dbmySQL.myRs[0].EOF);

            // Korean code rows loaded by data.sql read back intact.
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(1, "SELECT * FROM TB_CODEMAST WHERE GUBUN = 'CAMPKIND' ORDER BY ORDERBY"));
            Assert.Equal(6, Mod_dbmySQL.myRs[1].RecordCount);
            Assert.Equal("현수막", Field(1, "NAME"));

            // The TTS ID in data.sql is encrypted with Mod_etc's key.
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(1, "SELECT NAME FROM TB_CODEMAST WHERE GUBUN = 'TTS' AND CODE = 'ID'"));
            Assert.Equal("awcs", Mod_etc.AES256_De(Field(1, "NAME")));

            Assert.Equal(0, Mod_dbmySQL.myRs_Open(2, "SELECT * FROM TB_CODEMAST WHERE GUBUN = 'NONE'"));
            // The misspelled SELEC makes the call return -99 rather than throw.
            Assert.Equal(-99, Mod_dbmySQL.myRs_Open(3, "SELEC * FROM TB_CODEMAST"));
        }

        [Fact]
        public void Execute_Answers_1_And_Minus1_And_Korean_Text_Is_Stored_Intact()
        {
            Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES ('DBTEST', '1', '벽보 테스트', 'Y', 1)"));
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT NAME FROM TB_CODEMAST WHERE GUBUN = 'DBTEST' AND NAME LIKE '%테스트%'"));
            Assert.Equal("벽보 테스트", Field(0, "NAME"));
            // The given SQL quotes numbers and writes '' for an empty one (ctrlCustInfo's 지정 횟수).
            Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES ('DBTEST', '4', '', 'Y', '')"));
            // An unknown table gives -1 rather than an exception.
            Assert.Equal(-1, Mod_dbmySQL.myRs_Execute("UPDATE TB_NO_SUCH_TABLE SET NAME = ''"));
        }

        [Fact]
        public void Parameters_Bind_Values_With_Quotes()
        {
            // The ? values are bound, not spliced into the text, so the apostrophes and the
            // backslash come back exactly as given.
            Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES (?, ?, ?, 'Y', ?)",
                "DBTEST", "2", "O'Brien \\ '오브라이언'", 2));
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT NAME, ORDERBY FROM TB_CODEMAST WHERE GUBUN = ? AND CODE = ?", "DBTEST", "2"));
            Assert.Equal("O'Brien \\ '오브라이언'", Field(0, "NAME"));
            Assert.Equal("2", Field(0, "ORDERBY"));
            // The quoted OR text is compared as a plain value, so no row matches and the answer is
            // 0.
            Assert.Equal(0, Mod_dbmySQL.myRs_Open(0, "SELECT NAME FROM TB_CODEMAST WHERE GUBUN = ?", "x' OR '1'='1"));
        }

        [Fact]
        public void Password_Hash_Is_Salted_Fits_MAN_PW_And_Old_Sha256_Still_Checks()
        {
            string hash = Mod_etc.PasswordHash("Awcs!2345");
            // Two hashes of the same password differ, so each hash has its own salt.
            Assert.NotEqual(hash, Mod_etc.PasswordHash("Awcs!2345"));
            Assert.DoesNotContain(Mod_etc.SHA256("Awcs!2345"), hash);

            // windowPassword stores it in MAN_PW; the login reads it back and checks it.
            Mod_dbmySQL.myRs_Execute("DELETE FROM TB_MANAGER_INFO WHERE MAN_ID = 'dbtest'");
            Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_MANAGER_INFO (MAN_ID, MAN_NAME, MAN_PW) VALUES ('dbtest', '시험', ?)", hash));
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT MAN_PW FROM TB_MANAGER_INFO WHERE MAN_ID = 'dbtest'"));
            string stored = Field(0, "MAN_PW");
            Mod_dbmySQL.myRs_Execute("DELETE FROM TB_MANAGER_INFO WHERE MAN_ID = 'dbtest'");
            Assert.True(Mod_etc.PasswordCheck("Awcs!2345", stored));
            Assert.False(Mod_etc.PasswordCheck("Awcs!2346", stored));

            // data.sql's admin row holds SHA2('admin', 256).
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT MAN_PW FROM TB_MANAGER_INFO WHERE MAN_ID = 'admin'"));
            // An unsalted SHA-256 hash from before the salted scheme still passes PasswordCheck.
            Assert.True(Mod_etc.PasswordCheck("admin", Field(0, "MAN_PW")));
            Assert.False(Mod_etc.PasswordCheck("admin1", Field(0, "MAN_PW")));
        }

        [Fact]
        public void Given_Sql_With_Euckr_Collate_Runs()
        {
            // ctrlCitizenSttsCalc's form: a literal of the connection's character set compared under euckr_korean_ci.
            string sql = " WITH DeptInfo AS ( SELECT '0000' AS n UNION ALL SELECT '1001'  UNION ALL SELECT '1002' ) "
                       + " SELECT C.n COLLATE euckr_korean_ci AS DeptID, IFNULL(D.DeptName, '합계') AS DeptName "
                       + " FROM DeptInfo C LEFT JOIN tb_dept_info D ON (C.n COLLATE euckr_korean_ci  = D.DeptGID) ORDER BY DeptID";
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, sql));
            Assert.Equal("0000", Field(0, "DeptID"));
            Assert.Equal("합계", Field(0, "DeptName"));
        }

        [Fact]
        public void Open_And_Execute_Reconnect_After_The_Server_Drops_The_Session()
        {
            // In the first pass only myRs_Open meets the dropped session; in the second,
            // myRs_Execute meets it first.
            foreach (bool viaExecute in new[] { false, true })
            {
                Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT CONNECTION_ID() AS ID"));
                string id = Field(0, "ID");
                using (var killer = new MySqlConnection(DbFixture.ConnectionString))
                {
                    killer.Open();
                    // KILL is sent from a second, independent connection and ends the session that
                    // Mod_dbmySQL holds, so its next call finds the connection gone.
                    new MySqlCommand("KILL " + id, killer).ExecuteNonQuery();
                }

                if (viaExecute)
                    Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES ('DBTEST', '3', '재접속', 'Y', 3)"));
                Assert.Equal(1, Mod_dbmySQL.myRs_Open(0, "SELECT CONNECTION_ID() AS ID"));
                // A different connection id shows that a new session was opened.
                Assert.NotEqual(id, Field(0, "ID"));
            }
            // Shows that the insert made right after the kill was really stored.
            Assert.Equal(1, Mod_dbmySQL.myRs_Open(1, "SELECT NAME FROM TB_CODEMAST WHERE GUBUN = 'DBTEST' AND CODE = '3'"));
            Assert.Equal("재접속", Field(1, "NAME"));
        }
    }
}
