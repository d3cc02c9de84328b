/*
 * Wraps one shared ADODB connection to a MySQL server through the MySQL ODBC driver, built from
 * the settings in MOD_Define. Queries go through myRs_Open into numbered slots of the static myRs
 * array, where callers read and close them by the same index. Statements go through myRs_Execute.
 * Both accept optional arguments that mySource turns into a parameterized Command, and both log to
 * Mod_etc.SQL_log. On a lost-connection error, both close, reconnect and retry once.
 */
using ADODB;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO.Pipes;
using System.Linq;
using System.Windows;

namespace AWCS
{
    public static class Mod_dbmySQL
    {
        /// <summary>
        /// Recordset slot numbers (myRs index), eRs0 to eRs39.
        /// </summary>
        public enum eRs
        {
            eRs0, eRs1, eRs2, eRs3, eRs4, eRs5, eRs6, eRs7, eRs8, eRs9,
            eRs10, eRs11, eRs12, eRs13, eRs14, eRs15, eRs16, eRs17, eRs18, eRs19,
            eRs20, eRs21, eRs22, eRs23, eRs24, eRs25, eRs26, eRs27, eRs28, eRs29,
            eRs30, eRs31, eRs32, eRs33, eRs34, eRs35, eRs36, eRs37, eRs38, eRs39
        }

        /// <summary>
        /// myDB_Connect replaces this object and myDB_Close sets it to null. Every recordset in
        /// myRs and every command from mySource runs on whatever object it holds at that moment.
        /// </summary>
        public static ADODB.Connection Cur_myConn = new Connection();
        public static SqlConnection myConn = new SqlConnection();
        /// <summary>
        /// There are 40 slots, one per eRs member, so valid indexes are 0 to 39. An index outside
        /// that range throws inside myRs_Open, where it is logged and returned as -99.
        /// </summary>
        public static ADODB.Recordset[] myRs = new Recordset[40];
        public static DataTable[] myData = new DataTable[21];

        //녹취 조회 콜 커넥트
        public static ADODB.Connection Cur_myConnRec = new Connection();
        public static SqlConnection myConnRec = new SqlConnection();
        public static ADODB.Recordset[] myRsRec = new Recordset[16];
        public static DataTable[] myDataRec = new DataTable[16];

        public static bool myDB_Connect()
        {
            try
            {
                Cur_myConn = new ADODB.Connection();
                // The stmt part runs set names euckr as the session opens, so text is exchanged in
                // that character set.
                Cur_myConn.ConnectionString = "Driver={MySQL ODBC 3.51 DRIVER};server=" + MOD_Define.gs_myDBIP + ";Uid=" + MOD_Define.gs_myDBID + ";pwd=" + MOD_Define.gs_myDBPW + ";port=" + MOD_Define.gs_myDBPort + ";Database=" + MOD_Define.gs_myDBName + ";OPTION=3;stmt=set names euckr ";
                Cur_myConn.Mode = ADODB.ConnectModeEnum.adModeReadWrite;
                // A connect attempt gives up after 5 seconds. Client-side cursors make each
                // recordset opened here a local snapshot whose EOF is known as soon as Open
                // returns.
                Cur_myConn.ConnectionTimeout = 5;
                Cur_myConn.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                // The user and password arguments are empty, so the credentials come only from the
                // connection string.
                Cur_myConn.Open("", "", "", -1);
                Mod_etc.SQL_log("myDB_Connect: server=" + MOD_Define.gs_myDBIP + ";port=" + MOD_Define.gs_myDBPort + ";Database=" + MOD_Define.gs_myDBName);

                return true;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("myDB_Connect: " + ex.Message + "  "); return false;
            }
        }

        public static void myDB_Close()
        {
            try
            {
                // After this the shared connection is null until myDB_Connect runs again. A second
                // call in a row fails on the null, and the failure is only logged.
                Cur_myConn.Close();
                Cur_myConn = null;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("myDB_Close: " + ex.Message + "  ");
            }
        }

        /// <summary>
        /// Returns 1 when the query yields at least one row, 0 when it yields none, and -99 when it
        /// fails and no reconnect succeeds. args, when given, fill the '?' placeholders in order.
        /// </summary>
        public static int myRs_Open(int Index, string str_sql, params object[] args)
        {
            try
            {
                // A new Recordset replaces whatever this slot held. The caller closes it with
                // myRs_Close using the same index when done.
                myRs[Index] = new Recordset();

                // Opens a static, read-only cursor. Option 1 is adCmdText.
                myRs[Index].Open(mySource(str_sql, args), Cur_myConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, 1);

                // Successful opens on slots 8 and 10 are kept out of the log; failures on those
                // slots are still logged below.
                if (Index != 8 && Index != 10) Mod_etc.SQL_log(str_sql);

                if (myRs[Index].EOF) return 0;
                else return 1;
            }
            catch (Exception ex)
            {
                string eMessage = ex.Message;
                Mod_etc.SQL_log("myRs_Open : " + str_sql + "Exception : " + eMessage);

                // Either message means the shared connection is unusable, so the slot and
                // connection are closed and reopened before one retry. Any other error goes
                // straight to -99.
                if (eMessage.Contains("server has gone away") || eMessage.Contains("이 컨텍스트에서 연결이 닫혀 있거나 잘못되었습니다."))
                {
                    // Closing a slot that never opened throws inside myRs_Close, where the
                    // exception is caught and only logged.
                    myRs_Close(Index);
                    myDB_Close();

                    Mod_etc.SQL_log("재접속 시도");
                    if (myDB_Connect() == true)
                    {
                        Mod_etc.SQL_log("재접속 성공");

                        myRs[Index] = new Recordset();
                        // A failed second attempt also returns -99.
                        try
                        {
                            myRs[Index].Open(mySource(str_sql, args), Cur_myConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, 1);
                            Mod_etc.SQL_log("myRs_Open RE : " + str_sql);

                            if (myRs[Index].EOF) return 0;
                            else return 1;
                        }
                        catch (Exception reEx)
                        {
                            Mod_etc.SQL_log("myRs_Open RE : " + str_sql + "Exception : " + reEx.Message);
                        }
                    }
                }

                // Reached when the error is not a lost connection, the reconnect fails, or the
                // retry throws.
                return -99;
            }
        }

        public static void myRs_Close(int Index)
        {
            try
            {
                // Closing an empty or already closed slot throws; the exception is caught and
                // logged, and the call just returns.
                myRs[Index].Close();
                myRs[Index] = null;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("myRs_Close: " + ex.Message + "  ");
            }
        }

        /// <summary>
        /// Returns 1 on success and -1 on failure. args, when given, fill the '?' placeholders in order.
        /// </summary>
        public static int myRs_Execute(string str, params object[] args)
        {
            try
            {
                myExecute(str, args);
                Mod_etc.SQL_log("myRs_Execute : " + str);

                return 1;
            }
            catch (Exception ex)
            {
                string eMessage = ex.Message;
                Mod_etc.SQL_log("myRs_Execute : " + str + "--" + eMessage);
                // Only the MySQL gone-away text triggers a retry here, not the second message that
                // myRs_Open also accepts.
                if (eMessage.Contains("MySQL server has gone away"))
                {
                    myDB_Close();
                    if (myDB_Connect() == true)
                    {
                        try
                        {
                            myExecute(str, args);
                            Mod_etc.SQL_log("myRs_Execute RE : " + str);
                            return 1;
                        }
                        catch (Exception reEx)
                        {
                            Mod_etc.SQL_log("myRs_Execute RE : " + str + "--" + reEx.Message);
                        }
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// The SQL text itself when there are no args, else a Command whose parameters fill the
        /// '?' placeholders in order.
        /// </summary>
        private static object mySource(string str_sql, object[] args)
        {
            // With no args, or a null array, the raw SQL string is returned and runs without
            // parameters.
            if (args == null || args.Length == 0) return str_sql;

            ADODB.Command cmd = new ADODB.Command { ActiveConnection = Cur_myConn, CommandText = str_sql };
            // Parameters are appended in argument order, so the n-th arg fills the n-th '?'. For
            // example, myRs_Execute("UPDATE t SET a = ? WHERE b = ?", 5, "x") binds 5 to a and "x"
            // to b.
            foreach (object arg in args) cmd.Parameters.Append(cmd.CreateParameter(Value: arg));
            return cmd;
        }

        private static void myExecute(string str, object[] args)
        {
            // t receives the affected-row count, which is discarded. Passing Type.Missing as the
            // parameters argument makes the Command use the parameters already appended to it.
            object t, p = Type.Missing;

            if (mySource(str, args) is ADODB.Command cmd) cmd.Execute(out t, ref p, -1);
            else Cur_myConn.Execute(str, out t, -1);
        }
    }
}
