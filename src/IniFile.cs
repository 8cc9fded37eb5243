using System;
using System.Collections.Generic;
using System.IO;

namespace Ini
{
    /// <summary>
    /// Reads and writes the [Section] Key=Value lines of an .ini file in managed code, so it works
    /// where there is no kernel32. Section and key names match in any case.
    /// </summary>
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Sets Key in Section, adding the key or the section where they are missing.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            int iSection = FindSection(lines, Section);

            if (iSection == -1)
            {
                lines.Add("[" + Section + "]");
                lines.Add(Key + "=" + Value);
            }
            else
            {
                int iKey = FindKey(lines, iSection, Key);
                if (iKey == -1)
                {
                    lines.Insert(iSection + 1, Key + "=" + Value);
                }
                else
                {
                    lines[iKey] = Key + "=" + Value;
                }
            }
            File.WriteAllLines(path, lines.ToArray());
        }

        /// <summary>
        /// Gives "" when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            List<string> lines = new List<string>(File.ReadAllLines(path));
            int iKey = FindKey(lines, FindSection(lines, Section), Key);
            if (iKey == -1)
            {
                return "";
            }
            return lines[iKey].Substring(lines[iKey].IndexOf('=') + 1).Trim();
        }

        private static int FindSection(List<string> lines, string Section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (string.Equals(lines[i].Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Looks for Key from the line after iSection up to the next section; -1 when not there.
        /// </summary>
        private static int FindKey(List<string> lines, int iSection, string Key)
        {
            if (iSection == -1)
            {
                return -1;
            }
            for (int i = iSection + 1; i < lines.Count && !lines[i].Trim().StartsWith("["); i++)
            {
                int iEquals = lines[i].IndexOf('=');
                if (iEquals > 0 && string.Equals(lines[i].Substring(0, iEquals).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
