using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace AWCS
{
    /// <summary>
    /// Shared helpers: the log, the ini/DB value encryption, the password hashes, and the time and
    /// phone number formats the screens show. The WPF helpers are in Mod_etc.Wpf.cs.
    /// </summary>
    public static partial class Mod_etc
    {
        private static readonly object logLock = new object();

        // AES256 키/IV (config.ini, Update_Config.ini, TB_CODEMAST TTS ID/KEY 암호화에 사용)
        private static readonly byte[] aesKey = Encoding.UTF8.GetBytes("AWCS!Auto#Warning$Call%System256");
        private static readonly byte[] aesIV = Encoding.UTF8.GetBytes("AWCS@IV#16bytes!");

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        // 로그 기록 : 실행파일 옆 Log 폴더에 하루 한 파일 (로그 실패는 무시)
        public static void SQL_log(string msg)
        {
            try
            {
                string sDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(sDir);
                string sFile = Path.Combine(sDir, DateTime.Now.ToString("yyyyMMdd") + ".log");
                lock (logLock)
                {
                    File.AppendAllText(sFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch
            {
            }
        }

        // 암호화 : 평문 -> Base64
        public static string AES256_En(string plain)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform enc = aes.CreateEncryptor(aesKey, aesIV))
            {
                byte[] buf = Encoding.UTF8.GetBytes(plain ?? "");
                return Convert.ToBase64String(enc.TransformFinalBlock(buf, 0, buf.Length));
            }
        }

        // 복호화 : Base64 -> 평문 (빈 값은 빈 값, 암호문이 아니면 예외)
        public static string AES256_De(string cipher)
        {
            if (string.IsNullOrEmpty(cipher)) return "";
            using (Aes aes = Aes.Create())
            using (ICryptoTransform dec = aes.CreateDecryptor(aesKey, aesIV))
            {
                byte[] buf = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(buf, 0, buf.Length));
            }
        }

        // SHA-256 소문자 hex (MySQL SHA2(x,256)과 같음, 이전에 저장된 MAN_PW 값)
        public static string SHA256(string text)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        // 비밀번호 저장값 (TB_MANAGER_INFO.MAN_PW) : 임의 salt 의 PBKDF2-SHA256, "salt:hash" (Base64)
        public static string PasswordHash(string password)
        {
            byte[] salt = new byte[12];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Pbkdf2(password, salt));
        }

        // 저장값과 비밀번호 비교 : PasswordHash 값, 또는 이전에 저장된 SHA256 hex
        public static bool PasswordCheck(string password, string stored)
        {
            string[] parts = (stored ?? "").Split(':');
            if (parts.Length != 2) return string.Equals(stored, SHA256(password), StringComparison.OrdinalIgnoreCase);
            return Convert.ToBase64String(Pbkdf2(password, Convert.FromBase64String(parts[0]))) == parts[1];
        }

        private static byte[] Pbkdf2(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password ?? "", salt, 100000, HashAlgorithmName.SHA256)) return kdf.GetBytes(32);
        }

        // text 에 chars 중 한 글자라도 있으면 "GOOD"
        public static string filterWord(string text, string chars)
        {
            return (text ?? "").IndexOfAny(chars.ToCharArray()) >= 0 ? "GOOD" : "BAD";
        }

        // "HH:mm:ss" -> 초 ("연속"은 저장값 "1")
        public static string sec_return(string hhmmss)
        {
            if (hhmmss == "연속") return "1";
            string[] t = hhmmss.Split(':');
            return (long.Parse(t[0]) * 3600 + long.Parse(t[1]) * 60 + long.Parse(t[2])).ToString();
        }

        // 초 -> "HH:mm:ss"
        public static string time_return(long seconds)
        {
            return (seconds / 3600).ToString("00") + ":" + (seconds % 3600 / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        // 전화번호 하이픈 넣기 (02, 0xx, 010, 15xx 대표번호; 그 외는 그대로)
        public static string TelNo_Ins(string telno)
        {
            if (string.IsNullOrEmpty(telno)) return telno;
            foreach (char c in telno) if (c < '0' || c > '9') return telno;

            int n = telno.Length;
            if (telno.StartsWith("02") && (n == 9 || n == 10))
                return telno.Substring(0, 2) + "-" + telno.Substring(2, n - 6) + "-" + telno.Substring(n - 4);
            if (telno.StartsWith("0") && (n == 10 || n == 11))
                return telno.Substring(0, 3) + "-" + telno.Substring(3, n - 7) + "-" + telno.Substring(n - 4);
            if (telno.StartsWith("1") && n == 8)
                return telno.Substring(0, 4) + "-" + telno.Substring(4);
            return telno;
        }

        // 값이 없으면 기본값
        public static string chk_null(string value, string dflt)
        {
            return string.IsNullOrEmpty(value) ? dflt : value;
        }

        // 값이 없으면 기본값; 있으면 글자 그대로 넘겨 호출부가 t 형식으로 해석 (날짜는 yyyyMMddHHmmss)
        public static object chk_null(Type t, string value, string dflt)
        {
            return string.IsNullOrEmpty(value) ? dflt : value;
        }
    }
}
