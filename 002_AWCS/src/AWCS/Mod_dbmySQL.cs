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
        public static ADODB.Connection Cur_myConn = new Connection();
        public static SqlConnection myConn = new SqlConnection();
        /// <summary>
        /// Recordset slots shared by the whole program. Callers pick an index from 0 to 39, and
        /// opening a slot drops whatever it held before.
        /// </summary>
        public static ADODB.Recordset[] myRs = new Recordset[40];
        public static DataTable[] myData = new DataTable[21];

        //녹취 조회 콜 커넥트
        public static ADODB.Connection Cur_myConnRec = new Connection();
        public static SqlConnection myConnRec = new SqlConnection();
        /// <summary>
        /// Slots for the second connection are sized 16, so their indices run from 0 to 15.
        /// </summary>
        public static ADODB.Recordset[] myRsRec = new Recordset[16];
        public static DataTable[] myDataRec = new DataTable[16];

        public static bool myDB_Connect()
        {
            try
            {
                Cur_myConn = new ADODB.Connection();
                // The connection string is built from the MOD_Define fields on every call, so they
                // must be set before the first connect. The trailing statement runs set names
                // euckr for the session.
                Cur_myConn.ConnectionString = "Driver={MySQL ODBC 3.51 DRIVER};server=" + MOD_Define.gs_myDBIP + ";Uid=" + MOD_Define.gs_myDBID + ";pwd=" + MOD_Define.gs_myDBPW + ";port=" + MOD_Define.gs_myDBPort + ";Database=" + MOD_Define.gs_myDBName + ";OPTION=3;stmt=set names euckr ";
                Cur_myConn.Mode = ADODB.ConnectModeEnum.adModeReadWrite;
                // In seconds. A connect that takes longer fails, is logged and returns false.
                Cur_myConn.ConnectionTimeout = 5;
                Cur_myConn.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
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
        /// fails and no reconnect succeeds.
        /// </summary>
        public static int myRs_Open(int Index, string str_sql)
        {
            try
            {
                myRs[Index] = null;
                myRs[Index] = new Recordset();

                myRs[Index].Open(str_sql, Cur_myConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, 1);

                // Queries on slots 8 and 10 are left out of the SQL log.
                if (Index != 8 && Index != 10) Mod_etc.SQL_log(str_sql);

                if (myRs[Index].EOF) return 0;
                else return 1;
            }
            catch (Exception ex)
            {
                string eMessage = ex.Message;
                Mod_etc.SQL_log("myRs_Open : " + str_sql + "Exception : " + eMessage);

                // Only these two message texts lead to a reconnect. Any other error, or the same
                // error worded differently, returns -99 at once.
                if (eMessage.Contains("server has gone away") || eMessage.Contains("이 컨텍스트에서 연결이 닫혀 있거나 잘못되었습니다."))
                {
                    myRs_Close(Index);
                    myDB_Close();

                    Mod_etc.SQL_log("재접속 시도");
                    if (myDB_Connect() == true)
                    {
                        Mod_etc.SQL_log("재접속 성공");

                        myRs[Index] = null;
                        myRs[Index] = new Recordset();
                        // An exception from this second attempt is not caught here and reaches the
                        // caller.
                        myRs[Index].Open(str_sql, Cur_myConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, 1);
                        Mod_etc.SQL_log("myRs_Open RE : " + str_sql);

                        if (myRs[Index].EOF) return 0;
                        else return 1;
                    }
                }

                return -99;
            }
        }

        public static void myRs_Close(int Index)
        {
            try
            {
                myRs[Index].Close();
                myRs[Index] = null;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("myRs_Close: " + ex.Message + "  ");
            }
        }

        /// <summary>
        /// Returns 1 on success and -1 on failure.
        /// </summary>
        public static int myRs_Execute(string str)
        {
            try
            {
                object t;

                Cur_myConn.Execute(str, out t, -1);
                Mod_etc.SQL_log("myRsRec_Execute : " + str);

                return 1;
            }
            catch (Exception ex)
            {
                string eMessage = ex.Message;
                Mod_etc.SQL_log("myRs_Execute : " + str + "--" + eMessage);
                // Unlike myRs_Open, only this message leads to a reconnect and a second run of the
                // statement.
                if (eMessage.Contains("MySQL server has gone away"))
                {
                    myDB_Close();
                    if (myDB_Connect() == true)
                    {
                        object t;

                        Cur_myConn.Execute(str, out t, -1);
                        Mod_etc.SQL_log("myRs_Execute RE : " + str);
                        return 1;
                    }
                }

                return -1;
            }
        }
    }
}
