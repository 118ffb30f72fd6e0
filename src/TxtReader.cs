/*
 * Reads INI-like text into nested objects. A file holds blocks opened by a [ID] line. Each block
 * holds properties, and a property groups the keys whose names share the same stem before any
 * trailing digits. Lines are trimmed, and blank lines and lines starting with // are ignored. Key
 * lines that come before the first header or have no '=' are also skipped. Each value is split at
 * commas outside double quotes into a parameter list kept on its key.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace w3map_Restorer
{
    /// <summary>
    /// Чтение текстовых файлов вида [ID] и ключ=значения.
    /// </summary>
    internal static class TxtReader
    {
        public static TxtFile ReadTxt(string path, Encoding encoding)
        {
            TxtFile file = new TxtFile();
            TxtBlock block = null;
            foreach (string fileLine in File.ReadAllLines(path, encoding))
            {
                string line = fileLine.Trim();
                if (line.Length == 0 || line.StartsWith("//"))
                    continue;
                if (line[0] == '[')
                {
                    int end = line.IndexOf(']');
                    // A header missing ']' takes the rest of the line, so "[hfoo" gives the ID
                    // "hfoo".
                    block = new TxtBlock(line.Substring(1, (end < 0 ? line.Length : end) - 1));
                    file.Blocks.Add(block);
                    continue;
                }
                int equal = line.IndexOf('=');
                if (block == null || equal < 0)
                    continue;
                // Only the key name is trimmed here. Spaces after '=' stay in the first value,
                // while trailing spaces were already removed with the whole line.
                block.AddKey(line.Substring(0, equal).Trim(), SplitValues(line.Substring(equal + 1)));
            }
            return file;
        }

        /// <summary>
        /// Splits at commas outside double quotes; the quotes are dropped.
        /// </summary>
        private static List<string> SplitValues(string text)
        {
            List<string> values = new List<string>();
            StringBuilder value = new StringBuilder();
            bool inQuotes = false;
            foreach (char c in text)
            {
                // Quote characters only toggle the state and are not copied, so a,"b,c",d gives a,
                // then b,c, then d.
                if (c == '"')
                    inQuotes = !inQuotes;
                else if (c == ',' && !inQuotes)
                {
                    values.Add(value.ToString());
                    value.Clear();
                }
                else
                    value.Append(c);
            }
            // The last value is always added, so empty text gives one empty string and a trailing
            // comma gives an empty last value.
            values.Add(value.ToString());
            return values;
        }

        internal class TxtFile
        {
            /// <summary>
            /// Blocks keep file order, and a repeated ID adds a second block rather than merging.
            /// </summary>
            public List<TxtBlock> Blocks = new List<TxtBlock>();
            public int Count { get { return Blocks.Count; } }
            public TxtBlock this[int index] { get { return Blocks[index]; } }
        }

        internal class TxtBlock
        {
            private List<TxtProperty> properties = new List<TxtProperty>();
            public string ID { get; private set; }
            public int CountProperties { get { return properties.Count; } }
            public TxtProperty this[int index] { get { return properties[index]; } }

            public TxtBlock(string ID)
            {
                this.ID = ID;
            }

            /// <summary>
            /// Keys that differ only by their trailing number (Requires, Requires1) share one
            /// property.
            /// </summary>
            public void AddKey(string fullName, List<string> values)
            {
                int end = fullName.Length;
                // Trailing digits are stripped: "Requires12" gives name "Requires" and index 12.
                // With no digits, TryParse of an empty string fails and sets index 0, as it also
                // does when the digits overflow an int.
                while (end > 0 && char.IsDigit(fullName[end - 1]))
                    end--;
                string name = fullName.Substring(0, end);
                int index;
                int.TryParse(fullName.Substring(end), out index);

                // The search is linear and case-sensitive. Keys are appended in file order, and a
                // repeated key name adds another key instead of replacing the first.
                TxtProperty property = properties.Find(p => p.Name == name);
                if (property == null)
                {
                    property = new TxtProperty(name);
                    properties.Add(property);
                }
                property.Keys.Add(new TxtKey(fullName, index, values));
            }
        }

        internal class TxtProperty
        {
            public List<TxtKey> Keys = new List<TxtKey>();
            public string Name { get; private set; }
            public TxtKey this[int index] { get { return Keys[index]; } }

            public TxtProperty(string name)
            {
                Name = name;
            }
            /// <summary>
            /// A public GetEnumerator lets foreach walk a property's keys directly, as the object
            /// loader does.
            /// </summary>
            public List<TxtKey>.Enumerator GetEnumerator()
            {
                return Keys.GetEnumerator();
            }
        }

        internal class TxtKey
        {
            private List<string> values;
            public string FullName { get; private set; }
            public int Index { get; private set; }
            public int CountParameters { get { return values.Count; } }
            public string this[int index] { get { return values[index]; } }

            public TxtKey(string fullName, int index, List<string> values)
            {
                FullName = fullName;
                Index = index;
                this.values = values;
            }
        }
    }
}
