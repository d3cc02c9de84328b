/*
 * Checks Mod_etc's helpers (AES round trip, SHA-256 text, seconds and clock-time conversion, phone
 * number formatting, word filtering, empty-value defaults and the day log) and IniReader by
 * calling each with fixed inputs and comparing the results. Only the log and INI tests touch the
 * disk.
 */
using System;
using System.IO;
using AWCS;
using Xunit;

namespace AWCS.Tests
{
    public class EtcTests
    {
        [Fact]
        public void Aes256_RoundTrip_And_Cipher_Is_Not_Plain()
        {
            // The round trip must give back the plain text, and the cipher must differ from it, so
            // an identity function cannot pass.
            string cipher = Mod_etc.AES256_En("awcs1234");
            Assert.NotEqual("awcs1234", cipher);
            Assert.Equal("awcs1234", Mod_etc.AES256_De(cipher));
        }

        [Fact]
        public void Sha256_Is_Lowercase_Hex_Like_MySQL_SHA2()
        {
            // The expected value is 64 lowercase hex characters, so the result must be in this
            // lowercase form and not uppercase or Base64.
            Assert.Equal("8c6976e5b5410415bde908bd4dee15dfb167a9c873fc4bb8a81f6f2ab448a918", Mod_etc.SHA256("admin"));
        }

        [Fact]
        public void SecReturn_And_TimeReturn()
        {
            // 1 × 3600 + 30 × 60 + 15 = 5415, returned as text.
            Assert.Equal("5415", Mod_etc.sec_return("01:30:15"));
            Assert.Equal("00:05:00", Mod_etc.time_return(300));
            // Converting to seconds and back must give back the same clock time.
            Assert.Equal("02:03:04", Mod_etc.time_return(long.Parse(Mod_etc.sec_return("02:03:04"))));
        }

        [Fact]
        public void TelNoIns()
        {
            // Eleven digits are split 3-4-4, nine digits starting with 02 are split 2-3-4, and a
            // five-digit string comes back unchanged.
            Assert.Equal("010-1234-5678", Mod_etc.TelNo_Ins("01012345678"));
            Assert.Equal("02-123-4567", Mod_etc.TelNo_Ins("021234567"));
            Assert.Equal("12345", Mod_etc.TelNo_Ins("12345"));
        }

        [Fact]
        public void FilterWord()
        {
            // Here a word holding one of the listed characters answers "GOOD", and one holding
            // none answers something else.
            Assert.Equal("GOOD", Mod_etc.filterWord("abc1", "1234567890"));
            Assert.NotEqual("GOOD", Mod_etc.filterWord("abcd", "1234567890"));
        }

        [Fact]
        public void ChkNull()
        {
            Assert.Equal("1", Mod_etc.chk_null("", "1"));
            Assert.Equal("3", Mod_etc.chk_null("3", "1"));
            // The DateTime overload hands a 14-digit date string back unchanged.
            Assert.Equal("20240102030405", Mod_etc.chk_null(typeof(DateTime), "20240102030405", ""));
        }

        [Fact]
        public void SqlLog_Writes_Its_Line()
        {
            // The Guid makes the line unique, so a match cannot come from an earlier run's line in
            // the same day's file.
            string msg = "EtcTests " + Guid.NewGuid();
            Mod_etc.SQL_log(msg);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains(msg, File.ReadAllText(file));
        }

        [Fact]
        public void IniReader_Reads_Back_And_Defaults()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            try
            {
                new IniReader(path).Write("MYSQLDB", "DBIP", "127.0.0.1");
                IniReader ini = new IniReader(path);
                Assert.Equal("127.0.0.1", ini.ReadString("MYSQLDB", "DBIP", ""));
                // A key that was never written returns the default that was passed in.
                Assert.Equal("3306", ini.ReadString("MYSQLDB", "DBPORT", "3306"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
