/*
 * Turns CSV text into a list of rows, each a dictionary from the first line's column names to that
 * row's values. SplitLine cuts a line at commas outside quotes and flags, in a list it shares with
 * Read, which fields held quotes. Read keeps those fields as strings and converts the rest to int,
 * then float, when they parse.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class CSVReader
{
    public static List<Dictionary<string, object>> Read(TextAsset data)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        // Carriage returns are dropped so Windows line endings split like Unix ones. Because lines
        // are split before quotes are read, a quoted field cannot hold a line break.
        string[] lines = data.text.Replace("\r", string.Empty).Split('\n');
        List<bool> isQuoted = new List<bool>();
        List<string> header = SplitLine(lines[0], isQuoted);

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i] == string.Empty) continue;

            List<string> values = SplitLine(lines[i], isQuoted);
            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Count; j++)
            {
                // Rows shorter than the header get empty strings for the missing columns: with
                // header a,b,c and row 1,2, both number parses fail and c becomes "".
                string value = j < values.Count ? values[j] : string.Empty;
                int n;
                float f;
                // A quoted field stays text, so "007" keeps its zeros, while unquoted 007 becomes
                // int 7 and 1.5 becomes a float. A repeated header name keeps the last column's
                // value.
                if (j < values.Count && isQuoted[j])
                    entry[header[j]] = value;
                else if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                    entry[header[j]] = n;
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    entry[header[j]] = f;
                else
                    entry[header[j]] = value;
            }
            list.Add(entry);
        }
        return list;
    }

    static List<string> SplitLine(string line, List<bool> isQuoted)
    {
        List<string> values = new List<string>();
        StringBuilder value = new StringBuilder();
        bool inQuotes = false;
        isQuoted.Clear();
        isQuoted.Add(false);

        for (int i = 0; i < line.Length; i++)
        {
            if (line[i] == '"')
            {
                // Inside quotes a doubled quote stands for one literal quote, so "a""b" reads as
                // a"b.
                if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                {
                    value.Append('"');
                    i++;
                }
                else
                {
                    inQuotes = !inQuotes;
                    isQuoted[isQuoted.Count - 1] = true;
                }
            }
            else if (line[i] == ',' && !inQuotes)
            {
                values.Add(value.ToString());
                value.Length = 0;
                isQuoted.Add(false);
            }
            else
            {
                value.Append(line[i]);
            }
        }
        values.Add(value.ToString());
        return values;
    }
}
