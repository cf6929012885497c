using System;
using System.Text;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Brace-based layout of a page or widget script.
    /// </summary>
    public static class CSharpFormatHelper
    {
        /// <summary>
        /// Re-indents each line by four spaces per open brace before it. A line that starts with
        /// "}" is indented one level less. Braces in literals and comments don't count.
        /// </summary>
        public static string FormatCSharpCode(string code)
        {
            StringBuilder sb = new StringBuilder();
            string[] lines = code.Replace("\r\n", "\n").Split('\n');
            int level = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                string s = workbefore(lines[i]).Trim();
                int open = 0, close = 0;
                foreach (char c in s)
                {
                    if (c == '{') open++;
                    if (c == '}') close++;
                }
                int indent = s.StartsWith("}") ? level - 1 : level;
                string line = lines[i].Trim();
                if (line != "") sb.Append(' ', 4 * Math.Max(indent, 0)).Append(line);
                if (i < lines.Length - 1) sb.Append("\r\n");
                level = Math.Max(level + open - close, 0);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The line with the inside of string and char literals blanked and any // comment cut
        /// off, with trailing white space removed: "a(\"{\"); // }" gives "a(\" \");".
        /// </summary>
        public static string workbefore(string line)
        {
            StringBuilder sb = new StringBuilder();
            char quote = '\0';
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quote != '\0')
                {
                    if (c == '\\' && i + 1 < line.Length)
                    {
                        sb.Append("  ");
                        i++;
                    }
                    else if (c == quote)
                    {
                        sb.Append(c);
                        quote = '\0';
                    }
                    else sb.Append(' ');
                }
                else if (c == '/' && i + 1 < line.Length && line[i + 1] == '/') break;
                else
                {
                    if (c == '"' || c == '\'') quote = c;
                    sb.Append(c);
                }
            }
            return sb.ToString().TrimEnd();
        }
    }
}
