/*
 * Sets one key in one section by rewriting the whole file and leaving every other line as it was;
 * a missing file or section is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CefGtaLauncher
{
    // A Windows INI file ([section] then key=value lines), read, changed and written back in managed code.
    public class IniFile
    {
        private readonly string path;

        public IniFile(string iniPath)
        {
            path = iniPath;
        }

        public void Write(string key, string value, string section)
        {
            var lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            // Section names match ignoring case and surrounding spaces; the first match wins.
            int start = lines.FindIndex(l => l.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int end = start + 1;
                // The section runs up to the next line starting with '[' or to the end of the
                // file.
                while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
                    end++;
                // Keys compare on the text before the first '=', ignoring case; a new key goes at
                // the section's end, before the next header.
                int at = lines.FindIndex(start + 1, end - start - 1, l => l.Split('=')[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase));
                if (at >= 0)
                    lines[at] = key + "=" + value;
                else
                    lines.Insert(end, key + "=" + value);
            }
            File.WriteAllLines(path, lines);
        }
    }
}
