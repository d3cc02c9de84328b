using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using AWCS;
using Xunit;

namespace AWCS.Tests
{
    /// <summary>
    /// The program's calls to the outside servers, against the stand-in server that test.sh starts
    /// on 127.0.0.1:18080 (stubs/Server) and the test database.
    /// </summary>
    [Collection("db")]
    public class OutsideTests
    {
        const string Server = "http://127.0.0.1:18080";

        public OutsideTests()
        {
            MOD_Define.gs_UploadURL = Server + "/upload";
            MOD_Define.gs_IMGDownURL = Server;
            MOD_Define.gs_SET_URL = Server;
        }

        [Fact]
        public void HttpUploadFile_Stores_Picture_And_Returned_Path_Downloads_Same_Bytes()
        {
            byte[] picture = new byte[3000];
            new Random(7).NextBytes(picture);
            // The unique name keeps runs from colliding on the server. It also holds a space and
            // non-ASCII text, so the test checks that the name survives both the upload and the
            // download path unchanged.
            string fileName = "KEY" + Guid.NewGuid().ToString("N") + "_G01_사진 1.png";
            using (MemoryStream stream = new MemoryStream(picture))
            {
                // Left at the end, as BitmapImage leaves the stream it has read.
                stream.Position = stream.Length;
                // Backslashes are turned into slashes so the returned path can be compared and
                // then used in a URL.
                string path = Mod_etc.HttpUploadFile(stream, fileName, "", new NameValueCollection(), "", "G01").Replace("\\", "/");

                Assert.Equal("G01/" + fileName, path);
                using (HttpClient client = new HttpClient())
                {
                    // Getting back all 3000 bytes shows that the upload sent the whole stream,
                    // even though the stream's position was at its end.
                    Assert.Equal(picture, client.GetByteArrayAsync(MOD_Define.gs_IMGDownURL + "/IMAGE/" + path).Result);
                }
            }
        }

        [Fact]
        public void HttpUploadFile_To_Absent_Server_Answers_Empty_And_Logs()
        {
            // Nothing listens on port 1, so the connection fails. HttpUploadFile must then return
            // an empty string and write its exception line to the day log.
            MOD_Define.gs_UploadURL = "http://127.0.0.1:1/upload";
            Assert.Equal("", Mod_etc.HttpUploadFile(new MemoryStream(new byte[] { 1, 2, 3 }), "a.png", "", new NameValueCollection(), "", "G01"));
            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains("Mod_etc HttpUploadFile Exception :", log);
        }

        [Fact]
        public void ReportCitizenSttsCalc_Counts_Citizen_Reports_By_Month()
        {
            string[] clean =
            {
                "DELETE FROM TB_CITIZEN_INFO WHERE CUST_KEY LIKE 'OUTSIDETEST%'",
                "DELETE FROM TB_CITIZEN_GROUP WHERE CITIZEN_GID IN ('97000', '97100')",
            };
            // Rows left behind by an earlier failed run are removed first, so the counts start
            // from zero.
            foreach (string sql in clean) Mod_dbmySQL.myRs_Execute(sql);
            try
            {
                // The second group (level 3) has the first (level 2) as its parent. The report
                // shows these as group2 and group1.
                Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_CITIZEN_GROUP (CITIZEN_GID, CITIZEN_NAME, Level, PARENT_GID, USE_YN, sortno) VALUES (?, ?, ?, ?, 'Y', 1), (?, ?, ?, ?, 'Y', 1)",
                    "97000", "시험구", 2, "10000", "97100", "시험동", 3, "97000"));
                // 가로형 (1001): two in January, one in March; 족자형 (1002): one in December; one of the year before.
                string[,] reports = { { "1001", "209101050900" }, { "1001", "209101310900" }, { "1001", "209103010900" }, { "1002", "209112310900" }, { "1001", "209012310900" } };
                for (int i = 0; i < reports.GetLength(0); i++)
                {
                    // CUST_KEY gets a shared prefix so cleanup can find the rows. DEPT_GID is the
                    // kind code, and INSERTDATE is the 12-digit stamp with two more digits
                    // appended.
                    Assert.Equal(1, Mod_dbmySQL.myRs_Execute("INSERT INTO TB_CITIZEN_INFO (CUST_KEY, PRIMARY_GID, SECOND_GID, DEPT_GID, INSERTID, INSERTNAME, INSERTDATE, CITIZEN_KIND, CITIZEN_DATE, CITIZEN_AREA) VALUES (?, '1', '97100', ?, 'outside', '시험자', ?, '1', ?, '시험동')",
                        "OUTSIDETEST" + i, reports[i, 0], reports[i, 1] + "00", reports[i, 1]));
                }

                string json = Mod_Prodc.ExecuteHttpClient("piTH_ReportCitizenSttsCalc", new { AccYear = 2091 }).Result;
                // Filtering on the test group2 name ignores whatever other rows the database
                // already holds.
                var rows = Mod_etc.JsonToCalcCitizenSttsInfoList(json).Where(r => r.group2 == "시험동").ToList();

                // There is one row per kind. 가로형's total is 3 because its report from the previous
                // year is not counted.
                Assert.Equal(2, rows.Count);
                var garo = rows.Single(r => r.deptName == "가로형");
                Assert.Equal(new[] { "시험구", "시험자", "3", "2", "0", "1", "0" }, new[] { garo.group1, garo.insertName, garo.all, garo.month1, garo.month2, garo.month3, garo.month12 });
                var jokja = rows.Single(r => r.deptName == "족자형");
                Assert.Equal(new[] { "1", "0", "1", "1" }, new[] { jokja.all, jokja.month1, jokja.month12, jokja.month12Calc });
            }
            finally
            {
                foreach (string sql in clean) Mod_dbmySQL.myRs_Execute(sql);
            }
        }
    }
}
