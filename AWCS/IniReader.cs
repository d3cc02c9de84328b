using System;
using System.Collections.Generic;
using System.IO;

namespace AWCS
{
    /// <summary>
    /// Plain INI file ([section] and key=value lines; names compared without case), read and
    /// written in managed code so the same files work on Windows and elsewhere.
    /// </summary>
    public class IniReader
    {
        private readonly string path;

        public IniReader(string path)
        {
            this.path = path;
        }

        public string ReadString(string section, string key, string dflt)
        {
            // A missing file gives the default. A key that is present but blank gives "", not the
            // default.
            if (!File.Exists(path)) return dflt;
            string cur = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                // A section header can appear more than once. Every block with a matching name is
                // searched, and the first matching key wins.
                if (line.StartsWith("[") && line.EndsWith("]"))
                    cur = line.Substring(1, line.Length - 2).Trim();
                else if (cur != null && string.Equals(cur, section, StringComparison.OrdinalIgnoreCase) && IsKey(line, key))
                    return line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return dflt;
        }

        public void Write(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            string cur = null;
            int insertAt = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    cur = line.Substring(1, line.Length - 2).Trim();
                    if (string.Equals(cur, section, StringComparison.OrdinalIgnoreCase)) insertAt = i + 1;
                    continue;
                }
                if (cur == null || !string.Equals(cur, section, StringComparison.OrdinalIgnoreCase)) continue;
                if (IsKey(line, key))
                {
                    // The whole line is rewritten as key=value, so spacing around '=' and any
                    // trailing text on that line are lost.
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(path, lines);
                    return;
                }
                // 섹션의 마지막 값 다음에 추가
                if (line != "") insertAt = i + 1;
            }

            // If no matching header exists, the header is appended at the end and the key goes
            // right after it.
            if (insertAt < 0)
            {
                // 섹션이 없으면 끝에 추가
                lines.Add("[" + section + "]");
                // insertAt otherwise points past the last non-blank line of the last matching
                // block, so blank lines that close a section stay after the new key.
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, key + "=" + value);
            File.WriteAllLines(path, lines);
        }

        private static bool IsKey(string line, string key)
        {
            int eq = line.IndexOf('=');
            // eq > 0 means a line that begins with '=' is never taken as a key. The value is
            // everything after the first '=', so "a=b=c" reads as "b=c".
            return eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
